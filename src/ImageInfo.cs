/*
 * Holds one image's location and bytes; its cache key joins folder base, version and file name on
 * first read, then never changes.
 */
using UnityEngine;


internal class ImageInfo {
	public int version;
	public string folderNameBase = string.Empty;
	public string fileName = string.Empty;
	public string directURL = string.Empty;
	public byte[] imageBinary = new byte[0];

	
	private string _cacheKey;
	
	public string cacheKey {
		get {
			return _cacheKey ?? (_cacheKey = folderNameBase + version + fileName);
		}
	}
}
