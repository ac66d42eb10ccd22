using global::System;
using global::System.Runtime.CompilerServices;
using Com.Google.Android.Gms.Common.Api;

namespace Com.Google.Android.Gms.Games.Stats {
  /// <summary>
  /// <para>APIs to access Player statistics.</para><para>For more information, see the <a href="https://developers.google.com/games/services/android/stats">Player Stats</a> developer's guide.</para>
  /// </summary>
  /// <java-name>
  /// com/google/android/gms/games/stats/Stats
  /// </java-name>
  public interface Stats {
    /// <summary>
    /// <para>Loads the Player stats for the currently signed-in Player.</para>
    /// </summary>
    global::Com.Google.Android.Gms.Common.Api.PendingResult<global::Com.Google.Android.Gms.Games.Stats.Stats_LoadPlayerStatsResultObject> loadPlayerStats (global::Com.Google.Android.Gms.Common.Api.GoogleApiClient apiClient, bool forceReload);
  }

  /// <summary>
  /// Extends Result, so the loaded object gives both the PlayerStats and, through getStatus, the
  /// status of the load.
  /// </summary>
  public interface Stats_LoadPlayerStatsResult : global::Com.Google.Android.Gms.Common.Api.Result {
    /// <summary>
    /// <para>Returns the PlayerStats associated with the result.</para>
    /// </summary>
    global::Com.Google.Android.Gms.Games.Stats.PlayerStats getPlayerStats ();
  }
}
