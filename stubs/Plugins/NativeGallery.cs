// Stand-in for the NativeGallery plugin: a gallery that records what it is given to save, and whose pick returns the file
// set by StandIn.Device.GalleryPick (setting UNITY_GALLERY_PICK), or nothing.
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
		StandIn.Device.Record("NativeGallery.SaveImageToGallery " + album + " " + filenameFormatted + " " + mediaBytes.Length + " bytes");
		if (callback != null)
		{
			callback(null);
		}
		return Permission.Granted;
	}

	/// <summary>
	/// The callback gets the file the setting names, or a null path when none is set.
	/// </summary>
	public static Permission GetImageFromGallery(MediaPickCallback callback, string title = "", string mime = "image/*", int maxSize = -1)
	{
		StandIn.Device.Record("NativeGallery.GetImageFromGallery " + mime + " " + maxSize + " -> " + StandIn.Device.GalleryPick);
		if (callback != null)
		{
			callback(StandIn.Device.GalleryPick);
		}
		return Permission.Granted;
	}
}
