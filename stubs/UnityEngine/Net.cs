// Stand-in for the Unity engine's downloads (WWW, Caching, AssetBundle) and its Android bridge. A WWW does its
// whole transfer in its constructor: file:// reads the file, http:// downloads through HTTP_PROXY. The device and
// the Java helper are not emulated: a Java call is printed.
using System;
using System.IO;
using System.Net;
using System.Net.Http;

namespace UnityEngine {
	public class WWW : IDisposable {
		static HttpClient http = new HttpClient ();
		readonly string url;
		public string error;
		public byte[] bytes = new byte[0];
		public float progress => 1;
		public bool isDone => true;

		public WWW (string url) {
			this.url = url;
			try {
				if (url.StartsWith ("file://")) {
					bytes = File.ReadAllBytes (url.Substring (7));
				} else {
					var response = http.GetAsync (url).Result;
					if (response.IsSuccessStatusCode) bytes = response.Content.ReadAsByteArrayAsync ().Result;
					else error = $"{(int)response.StatusCode} {response.ReasonPhrase}";
				}
			} catch (Exception e) {
				error = (e.InnerException ?? e).Message;
			}
		}

		public AssetBundle assetBundle => error == null ? new AssetBundle { name = Path.GetFileNameWithoutExtension (url) } : null;

		// A PNG gives the texture its width and height; anything else leaves an 8x8 texture.
		public void LoadImageIntoTexture (Texture2D texture) {
			bool png = bytes.Length >= 24 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G';
			texture.width = png ? bytes[16] << 24 | bytes[17] << 16 | bytes[18] << 8 | bytes[19] : 8;
			texture.height = png ? bytes[20] << 24 | bytes[21] << 16 | bytes[22] << 8 | bytes[23] : 8;
			texture.name = Path.GetFileNameWithoutExtension (url);
		}

		public void Dispose () => bytes = new byte[0];

		public static WWW LoadFromCacheOrDownload (string url, int version) => new WWW (url);
		public static string EscapeURL (string s) => WebUtility.UrlEncode (s);
	}

	public static class Caching {
		public static bool ready => true;
	}

	public class AssetBundle : Object {
		public void Unload (bool unloadAllLoadedObjects) => destroyed = true;
	}

	public class AndroidJavaObject {
		protected readonly string name;
		public AndroidJavaObject (string name) { this.name = name; }
		public override string ToString () => name;
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass (string className) : base (className) { }
		public void CallStatic (string methodName, params object[] args) => Console.WriteLine ($"Android: {name}.{methodName}({string.Join (", ", args)})");
		public T GetStatic<T> (string fieldName) => (T)(object)new AndroidJavaObject (name + "." + fieldName);
	}
}
