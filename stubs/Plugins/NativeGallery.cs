// Stand-in for the NativeGallery plugin: a gallery that saves nowhere and has no picture to pick.
public static class NativeGallery
{
	public enum Permission
	{
		Denied,
		Granted,
		ShouldAsk
	}

	public delegate void MediaSaveCallback(string error);

	public delegate void MediaPickCallback(string path);

	public static Permission SaveImageToGallery(byte[] mediaBytes, string album, string filenameFormatted, MediaSaveCallback callback = null)
	{
		StandIn.Device.Record("NativeGallery.SaveImageToGallery " + album + " " + filenameFormatted);
		if (callback != null)
		{
			callback(null);
		}
		return Permission.Granted;
	}

	/// <summary>
	/// Nothing is picked: the callback gets a null path.
	/// </summary>
	public static Permission GetImageFromGallery(MediaPickCallback callback, string title = "", string mime = "image/*", int maxSize = -1)
	{
		StandIn.Device.Record("NativeGallery.GetImageFromGallery " + mime);
		if (callback != null)
		{
			callback(null);
		}
		return Permission.Granted;
	}
}
