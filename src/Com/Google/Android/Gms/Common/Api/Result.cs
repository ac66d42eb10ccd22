using global::System;
using global::System.Runtime.CompilerServices;

namespace Com.Google.Android.Gms.Common.Api {
  /// <summary>
  /// <para>The Result interface defines the result values of an asynchronous operation.</para>
  /// </summary>
  /// <java-name>
  /// com/google/android/gms/common/api/Result
  /// </java-name>
  public interface Result {
    /// <summary>
    /// <para>Returns the status for this result, which includes the number and the message. </para>
    /// </summary>
    global::Com.Google.Android.Gms.Common.Api.GpgsStatus getStatus ();
  }
}
