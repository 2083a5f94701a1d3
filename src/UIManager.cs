/*
 * Drives the menu screens, the pack downloads and the external links of the puzzle front end. The
 * integer menuPos records which screen is showing (1 main menu, 2 pack list, 3 an open pack).
 * btnBack, reached by the back button or the Escape key, uses it to pick the screen to return to.
 * Pack 1 opens directly, while packs 2 to 6 are fetched as asset bundles by DownloadAndCache,
 * whose request Update reads each frame to scale the progress bar. The web link buttons first show
 * the age window and wait for GameManager.isVerified before opening a page.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public class UIManager : MonoBehaviour
{
    [DllImport ("__Internal")]
    public static extern void OpenWebview(string URL);
    [SerializeField] GameObject menu1, menu2, menu2Content, BtnBack, Buy1, webview, webviewInstance, YouTubeBtn, YouTubeBtns, InfoWindow, ageWindow;
    [SerializeField] string _url;
    int menuPos;
	public static bool gameStart;

    public Transform ProgressBar;
    /// <summary>
    /// Indexed by pack number minus one, so pack 2 is Packs[1]; DisablePacks hides every entry.
    /// </summary>
    public GameObject[] Packs;
    string URL2 = "http://www.chuchutv.com/app/Puzzle/AndroidMcDonald.unity3d";
    string URL3 = "http://www.chuchutv.com/app/Puzzle/AndroidChubbyCheeks.unity3d";
    string URL4 = "http://www.chuchutv.com/app/Puzzle/AndroidHeyDiddle.unity3d";
    string URL5 = "http://www.chuchutv.com/app/Puzzle/AndroidHickoryDickory.unity3d";
    string URL6 = "http://www.chuchutv.com/app/Puzzle/AndroidHumptyDumpty.unity3d";
    WWW WebForm;
    /// <summary>
    /// True only while a bundle request is running; it also makes the pack buttons ignore taps.
    /// </summary>
    bool isDownloading;

	// Use this for initialization
	void Start () 
    {
        Application.targetFrameRate = 60;

        // A stored value of "1" under pack1 shortens the scroll area to 130 and hides its buy
        // button, the same state Menu4 sets.
        if (PlayerPrefs.GetString("pack1") == "1")
        {
            menu2.GetComponent<tk2dUIScrollableArea>().ContentLength = 130;
            Buy1.SetActive(false);
        }
    }
	
	// Update is called once per frame
	void Update () 
    {
        if(Input.GetKeyDown(KeyCode.Escape)) 
        {
            btnBack();
        }

        if (isDownloading)
        {
            // progress runs from 0 to 1, so at 0.4 the bar is drawn at 40 percent of its full
            // width.
            ProgressBar.localScale = new Vector3(WebForm.progress, 1, 1);
        }
    }

	// Load the level base on the level number
	void LoadLevel(string levelno)
    {
		// int.Parse throws on text that is not a whole number, so the string must hold a build
		// index such as "3".
		Application.LoadLevel(int.Parse(levelno));
	}

	void LoadLevel1()
	{
		print("dfd");
	}

	// Call to load the second (play) menu
    void Menu2() 
    {
        // Screen 2 is the pack list; from here btnBack returns to Menu1.
        menuPos = 2;
        DisableMenu();
        BtnBack.SetActive(true);
        menu2.SetActive(true);
    }

    void Menu1() 
    {
        menuPos = 1;
        DisableMenu();
        menu1.SetActive(true);
        BtnBack.SetActive(false);
    }

    void Menu3()
    {
        menuPos = 3;
        DisableMenu();
    }

    void Menu4()
    {
        menu2.SetActive(false);
        menu2.GetComponent<tk2dUIScrollableArea>().ContentLength = 130;
        menu2.SetActive(true);
        Buy1.SetActive(false);
    }
	

    void DisableMenu() 
    {
        menu1.SetActive(false);
        menu2.SetActive(false);
    }

    // Receives GameObject.Find("UICam").SendMessage("AndroidWebview", url) from the link checks.
    void AndroidWebview(string url)
    {
        Application.OpenURL(url);
    }

	// Goes back one menu
    void btnBack()
    {

        // Screen 3, an open pack, goes back through DisablePacks, which also unloads the
        // downloaded bundle; unknown values change nothing.
        switch (menuPos)
        {
            case 2:
                Menu1();
                break;
            case 3:
                DisablePacks();
                break;
            case 4:
                Menu2();
                break;
            default:
                break;
        }
        // Shown again on every back press, since opening the info window or a pack hides it.
        YouTubeBtn.SetActive(true);
    }

    #region Button methods

    void BtnInfo()
    {
        InfoWindow.SetActive(true);
        menu2.SetActive(false);
        YouTubeBtn.SetActive(false);
    }

    void InfoClose()
    {
        InfoWindow.SetActive(false);
        menu2.SetActive(true);
        YouTubeBtn.SetActive(true);
    }


    void OnYouTube()
    {
        StartCoroutine(CheckYouTube("https://www.youtube.com/channel/UC0000000000000000000000"));
    }

    IEnumerator CheckYouTube(string url) {
        // Cleared first so a verification left from an earlier link does not skip the age window;
        // the loop then waits a frame at a time until it is set true elsewhere.
        GameManager.isVerified = false;
        ageWindow.SetActive(true);
        while (!GameManager.isVerified) {
            yield return null;
        }
        // On iOS the native OpenWebview gets the serialized _url, on Android the url argument goes
        // by SendMessage to AndroidWebview on the UICam object; other platforms open nothing.
        if (Application.platform == RuntimePlatform.IPhonePlayer) {
            OpenWebview(_url);
        }else if (Application.platform == RuntimePlatform.Android) {
                    GameObject.Find ("UICam").SendMessage ("AndroidWebview", url);
                }
    }

    void OnMySelmeRio() {
        StartCoroutine (CheckmySelmeRio ("http://mychuchu.com/home-page/"));
    }

    IEnumerator CheckmySelmeRio(string url) {
        GameManager.isVerified = false;
        ageWindow.SetActive(true);
        while (!GameManager.isVerified) {
            yield return null;
        }
        if (Application.platform == RuntimePlatform.IPhonePlayer) {
            OpenWebview("http://mychuchu.com/home-page/");
        }else if (Application.platform == RuntimePlatform.Android) {
            GameObject.Find ("UICam").SendMessage ("AndroidWebview", url);
        }
    }

    void OnPrivacy() {
        StartCoroutine (CheckPrivacy ("http://docs.google.com/gview?embedded=true&url=http://mychuchu.com/app/PrivacyPolicy-ColoringBook.pdf"));
    }

    IEnumerator CheckPrivacy(string url) {
        GameManager.isVerified = false;
        ageWindow.SetActive(true);
        while (!GameManager.isVerified) {
            yield return null;
        }
        if (Application.platform == RuntimePlatform.IPhonePlayer) {
            OpenWebview("http://mychuchu.com/app/PrivacyPolicy-ColoringBook.pdf");
        }else if (Application.platform == RuntimePlatform.Android) {
            GameObject.Find ("UICam").SendMessage ("AndroidWebview", url);
        }
    }

    void SendEmail()
    {
        string email = "info@mychuchu.com";
        // Subject and body are empty, so the mail opens with only the address filled in.
        string subject = MyEscapeURL("");
        string body = MyEscapeURL("");
        Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
    }

    private string MyEscapeURL (string url)
    {
        // EscapeURL writes spaces as '+', and a mailto link needs %20 instead: "two words" becomes
        // "two+words" and then "two%20words".
        return WWW.EscapeURL(url).Replace("+","%20");
    }

    void OnBack()
    {
    }
    void OnExit()
    {
        YouTubeBtns.SetActive(false);
        YouTubeBtn.SetActive(true);
        menu2.SetActive(true);
        InfoWindow.SetActive(false);
    }
    #endregion

    #region IAP

    void DisablePacks()
    {
        if (GameManager.LoadedAsset)
        {
            // Passing true also destroys objects loaded from the bundle, which is why the pack
            // screens are hidden right after.
            GameManager.LoadedAsset.Unload(true);
        }
        menu2.SetActive(true);
        foreach(GameObject go in Packs)
        {
            go.SetActive(false);
        }

        menuPos = 2;
    }


    void OpenPack1()
    {
        // Ignores taps during a download or while the list is being swiped, so a drag across the
        // button does not open a pack.
        if (isDownloading || menu2.GetComponent<tk2dUIScrollableArea>().isSwipeScrollingInProgress)
        {
            return;
        }
        menu2.SetActive(false);
        Packs[0].SetActive(true);
        menuPos = 3;
        YouTubeBtn.SetActive(false);
    }

    void BuyPack2()
    {
        if (isDownloading || menu2.GetComponent<tk2dUIScrollableArea>().isSwipeScrollingInProgress)
        {
            return;
        }

        StartCoroutine(DownloadAndCache(URL2, 2));
    }

    void BuyPack3()
    {
        if (isDownloading || menu2.GetComponent<tk2dUIScrollableArea>().isSwipeScrollingInProgress)
        {
            return;
        }
        StartCoroutine(DownloadAndCache(URL3, 3));
    }

    void BuyPack4()
    {
        if (isDownloading || menu2.GetComponent<tk2dUIScrollableArea>().isSwipeScrollingInProgress)
        {
            return;
        }
        StartCoroutine(DownloadAndCache(URL4, 4));
    }

    void BuyPack5()
    {
        if (isDownloading || menu2.GetComponent<tk2dUIScrollableArea>().isSwipeScrollingInProgress)
        {
            return;
        }

        StartCoroutine(DownloadAndCache(URL5, 5));
    }

    void BuyPack6()
    {
        if (isDownloading || menu2.GetComponent<tk2dUIScrollableArea>().isSwipeScrollingInProgress)
        {
            return;
        }

        StartCoroutine(DownloadAndCache(URL6, 6));
    }

    IEnumerator DownloadAndCache(string BundleURL, int packNo)
    {
        print("check");

        ProgressBar.parent.gameObject.SetActive(true);
        while (!Caching.ready)
        {
            yield return null;
        }

        // With the same URL and version 1, a cached copy of the bundle is reused instead of
        // downloading again.
        WebForm = WWW.LoadFromCacheOrDownload(BundleURL, 1);
        // Set only after WebForm is assigned, since Update reads WebForm.progress whenever this
        // flag is true.
        isDownloading = true;


        // Wait for it to come down, you can make an animation meanwhile
        yield return WebForm;

        // Finally check if there was no error downloading
        if (WebForm.error != null)
        {
            // The flag and progress bar are reset before the throw ends this coroutine, so a later
            // tap can try again.
            isDownloading = false;
            ProgressBar.parent.gameObject.SetActive(false);
            throw new System.Exception("WWW download had an error:" + WebForm.error);
        }

        isDownloading = false;
        // The bundle is taken into GameManager before the request is disposed; DisablePacks
        // unloads it later.
        GameManager.LoadedAsset = WebForm.assetBundle;
        WebForm.Dispose();

        YouTubeBtn.SetActive(false);
        menu2.SetActive(false);
        // packNo 2 shows Packs[1]; menuPos 3 makes the back action close the pack through
        // DisablePacks.
        Packs[packNo - 1].SetActive(true);
        ProgressBar.parent.gameObject.SetActive(false);
        menuPos = 3;
    }


    #endregion
}
