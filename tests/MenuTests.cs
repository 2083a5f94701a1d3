/*
 * Checks the menu in scene 1: moving between the main and level lists, the info window, links
 * guarded by a birth-year check, downloaded packs and the zoom into a level. Clicks, keys,
 * messages and waits go through Play as typed commands, and the checks read each object's own
 * active flag. The console output is searched for the URLs opened and the exceptions logged. For
 * the pack downloads, Serve starts one local HTTP server and points HTTP_PROXY at it, so the
 * host's requests get fixed answers.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class MenuTests {
	/// <summary>
	/// activeSelf reads only the object's own flag, unlike activeInHierarchy, so an object under a
	/// hidden parent can still count as active.
	/// </summary>
	static bool Active (string name) => Play.Get (name).activeSelf;
	static string Parent (string name) => Play.Get (name).transform.parent.gameObject.name;

	[Fact]
	public void PlayOpensTheListAndBackOrEscapeReturns () {
		Play.Start ();
		Play.Do ("load 1", "click Play");
		Assert.True (Active ("Menu2") && Active ("BtnBack") && !Active ("Menu1"));
		// Escape undoes Play just as BtnBack does.
		Play.Do ("key Escape");
		Assert.True (Active ("Menu1") && !Active ("Menu2") && !Active ("BtnBack"));
		Play.Do ("click Play", "click BtnBack");
		Assert.True (Active ("Menu1") && !Active ("Menu2"));
	}

	[Fact]
	public void InfoWindowOpensAndCloses () {
		Play.Start ();
		Play.Do ("load 1", "click Info");
		// The info window hides YouTubeBtn, and both InfoClose and Exit bring it back.
		Assert.True (Active ("InfoWindow") && !Active ("YouTubeBtn"));
		Play.Do ("click InfoClose");
		Assert.True (!Active ("InfoWindow") && Active ("YouTubeBtn") && Active ("Menu2"));
		Play.Do ("click Info", "click Exit");
		Assert.True (!Active ("InfoWindow") && !Active ("YouTubeBtns") && Active ("YouTubeBtn"));
	}

	[Fact]
	public void LinksOpenOnlyAfterTheAgeCheck () {
		var output = Play.Start ();
		// A missing year, a non-number and 2020 are all refused, so the window stays open and no
		// URL is opened.
		Play.Do ("load 1", "click YouTubeBtn", "send AgeWindow Verify", "send AgeWindow Verify abc", "send AgeWindow Verify 2020", "wait 0.1");
		Assert.True (Active ("AgeWindow"));
		Assert.DoesNotContain ("OpenURL", output.ToString ());
		// Each link click is followed by its own accepted Verify before the link's URL is checked.
		Play.Do ("send AgeWindow Verify 1980", "click Info", "click Site", "send AgeWindow Verify 1980", "click Privacy", "send AgeWindow Verify 1980");
		Assert.False (Active ("AgeWindow"));
		Assert.Contains ("OpenURL: https://www.youtube.com/channel/", output.ToString ());
		Assert.Contains ("OpenURL: http://mychuchu.com/home-page/", output.ToString ());
		Assert.Contains ("OpenURL: http://docs.google.com/gview?embedded=true&url=", output.ToString ());
	}

	[Fact]
	public void LinksOnIPhoneGoThroughTheNativeWebview () {
		var output = Play.Start (RuntimePlatform.IPhonePlayer);
		// On iPhone an accepted link closes the window, but nothing goes through OpenURL.
		Play.Do ("load 1", "click YouTubeBtn", "send AgeWindow Verify 1980", "wait 0.1");
		Assert.False (Active ("AgeWindow"));
		Assert.DoesNotContain ("Exception", output.ToString ());
		Assert.DoesNotContain ("OpenURL", output.ToString ());
	}

	[Fact]
	public void EmailOpensAMailtoAddress () {
		var output = Play.Start ();
		Play.Do ("load 1", "click Info", "click Email");
		// The mailto has an empty subject and a body that is only a newline.
		Assert.Contains ("OpenURL: mailto:info@mychuchu.com?subject=&body=\n", output.ToString ());
	}

	/// <summary>
	/// Static across the tests in this class, so only one listener is ever started.
	/// </summary>
	static bool serving;

	// Answers every request through the proxy setting; HickoryDickory (pack 5) is refused.
	static void Serve () {
		if (serving) return;
		serving = true;
		// Port 0 lets the system pick a free loopback port, and that port is then written into
		// HTTP_PROXY.
		var listener = new TcpListener (IPAddress.Loopback, 0);
		listener.Start ();
		Environment.SetEnvironmentVariable ("HTTP_PROXY", "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
		Task.Run (() => {
			// Serves one connection at a time, forever, on a background task.
			while (true) using (var client = listener.AcceptTcpClient ()) {
				var reader = new StreamReader (client.GetStream ());
				string request = reader.ReadLine ();
				// Skips the headers up to the blank line; a null at the end of the stream also
				// ends the loop.
				while (reader.ReadLine () is { Length: > 0 }) { }
				string status = request.Contains ("Hickory") ? "404 Not Found" : "200 OK";
				// Content-Length 4 matches the four-byte body, and Connection: close together with
				// disposing the client ends each exchange.
				client.GetStream ().Write (Encoding.ASCII.GetBytes ($"HTTP/1.1 {status}\r\nContent-Length: 4\r\nConnection: close\r\n\r\npack"));
			}
		});
	}

	[Fact]
	public void PacksOpenDownloadAndGoBack () {
		// The proxy must be set before the host starts any download.
		Serve ();
		var output = Play.Start ();
		// Pack1 opens its view at once, while Pack2 shows Progress during a download.
		Play.Do ("load 1", "click Play", "click Pack1");
		Assert.True (Active ("PackView1") && !Active ("Menu2"));
		Play.Do ("click BtnBack", "click Pack2");
		Assert.True (Active ("Progress"));
		// A second pack click during a download is ignored: only PackView2 opens, with its bundle
		// loaded.
		Play.Do ("click Pack3", "wait 0.1");
		var bundle = GameManager.LoadedAsset;
		Assert.True (Active ("PackView2") && !Active ("PackView3") && !Active ("Progress") && bundle);
		Play.Do ("click BtnBack");
		// Going back destroys the loaded bundle, so Unity's null check on it is false.
		Assert.True (Active ("Menu2") && !Active ("PackView2") && !bundle);
		Play.Do ("click Pack5", "wait 0.1");
		// The 404 leaves no pack view open, hides Progress and logs the WWW exception.
		Assert.True (!Active ("Progress") && !Active ("PackView5") && Active ("Menu2"));
		Assert.Contains ("Exception: WWW download had an error:404 Not Found", output.ToString ());
		// While a swipe is in progress, pack clicks open nothing and start no download.
		Play.Get ("Menu2").GetComponent<tk2dUIScrollableArea> ().isSwipeScrollingInProgress = true;
		Play.Do ("click Pack1", "click Pack2", "wait 0.1");
		Assert.True (!Active ("PackView1") && !Active ("PackView2") && !Active ("Progress"));
	}

	[Fact]
	public void BoughtPack1LengthensTheListAndHidesBuy1 () {
		Play.Start ();
		Play.Do ("load 1");
		Assert.True (Active ("Buy1"));
		// The Menu4 message hides Buy1 and sets the list length to 130, the same as a stored pack1
		// of "1" on load.
		Play.Do ("send UICam Menu4");
		Assert.True (!Active ("Buy1") && Active ("Menu2") && Play.Get ("Menu2").GetComponent<tk2dUIScrollableArea> ().ContentLength == 130);
		PlayerPrefs.SetString ("pack1", "1");
		Play.Do ("load 1");
		Assert.True (!Active ("Buy1") && Play.Get ("Menu2").GetComponent<tk2dUIScrollableArea> ().ContentLength == 130);
	}

	[Fact]
	public void LevelButtonZoomsLoadsTheLevelAndComesBack () {
		var output = Play.Start ();
		// The thumbnail file is written before the load and deleted once the level button has been
		// clicked.
		File.WriteAllBytes ("Thumbnail_2.png", new byte[] { 0x89, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 8, 0, 0, 0, 6, 0 });
		Play.Do ("load 1", "click Play", "click Level2", "wait 1");
		File.Delete ("Thumbnail_2.png");
		Assert.Equal ("Thumbnail_2", Play.Get ("Picture2").GetComponent<SpriteRenderer> ().sprite.name);
		// The sprite still takes the file's name, even though an ArgumentException about the
		// 2048x1536 rect is logged.
		Assert.Contains ("ArgumentException: the rect 2048x1536 does not fit inside the 8x8 texture", output.ToString ());
		// Mid-zoom, the button sits at (-1.5, 1.5) with the picture at 0.16 scale, Loading shows
		// and the frame is hidden.
		Assert.Equal ("(-1.50, 1.50, 0.00) (0.16, 0.16, 0.05)", $"{Play.Get ("Level2").transform.position} {Play.Get ("Picture2").transform.localScale}");
		Assert.True (Active ("Loading") && !Active ("Frame2"));
		Play.Do ("wait 1");
		Assert.Equal (2, Application.loadedLevel);
		Play.Do ("click home", "click Play", "wait 2");
		Assert.Equal ("Content", Parent ("Level2"));
		// Back in the menu, the button is under Content again at local (-1, 1), with the picture
		// at 0.05 scale and the frame showing.
		Assert.Equal ("(-1.00, 1.00, 0.00) (0.05, 0.05, 0.05)", $"{Play.Get ("Level2").transform.localPosition} {Play.Get ("Picture2").transform.localScale}");
		Assert.True (Active ("Frame2"));
	}

	[Fact]
	public void PrefabButtonIsPointedAtItsNamedTarget () {
		Play.Start (RuntimePlatform.IPhonePlayer);
		Play.Do ("load 2", "click OnYouTubeTw", "wait 0.1");
		// The VerifyClose button in the spawned prefab has Panel as its target.
		Assert.Equal ("Panel", Play.Get ("VerifyClose").GetComponent<tk2dButton> ().targetObject.name);
	}

	[Fact]
	public void UIScaleResetMovesItsObjectAfterATenthKeepingItsScale () {
		Play.Start ();
		Play.Do ("load 1");
		Assert.Equal ("Title", Parent ("Logo"));
		Play.Do ("wait 0.2");
		// Logo begins under Title; 0.2 s later Logo is under Menu1 and Badge under UICam, while
		// Logo keeps unit scale.
		Assert.Equal ("Menu1 UICam", Parent ("Logo") + " " + Parent ("Badge"));
		Assert.Equal (Vector3.one.ToString (), Play.Get ("Logo").transform.localScale.ToString ());
	}
}
