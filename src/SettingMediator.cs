/*
 * Runs the settings panel. The constructor wires the buttons and, through init, loads the device
 * quality table and fills the localized labels, so Main.instance with its scene light and player
 * cube must exist first. Quality is chosen per device model from the table and then cycled by the
 * quality button. The music and sound toggles keep their own flags and swap button sprites, and
 * the language button steps through a fixed cycle. Other buttons restore a no-ads purchase, replay
 * the guide, flip the recording buttons and close the panel; SettingView holds the references and
 * builds the mediator in init.
 */
using UnityEngine;

public class SettingMediator
{

    private SettingView _view;

    public bool isShowShadow = false;

    private bool _isOpend = false;

    /// <summary>
    /// Text key of the current quality level; it is empty until SetGameQuality sets one, and
    /// UpdateStringText reuses it to localize the quality label again.
    /// </summary>
    string qualityText = string.Empty;

    public SettingMediator(SettingView view)
    {
        _view = view;

        init();
    }

    private void init()
    {
        UIEventListener.Get(_view.closeButton).onClick = OnReturn;
        UIEventListener.Get(_view.startRecordingButton).onClick = OnStartRecording;
        UIEventListener.Get(_view.stopRecordingButton).onClick = OnStopRecording;
        UIEventListener.Get(_view.musicButton).onClick = OnPlayOrStopMusic;
        UIEventListener.Get(_view.soundsBUtton).onClick = OnPlayOrStopSounds;
        UIEventListener.Get(_view.helpButton).onClick = OnPlayNewPlayerGuide;
        UIEventListener.Get(_view.restoreButton).onClick = OnRestore;
        // The shadow toggle button cycles the quality levels.
        UIEventListener.Get(_view.shadowToggleButton).onClick = OnChangeQualityLevel;
        UIEventListener.Get(_view.languegeButton).onClick = OnChangeLanguege;

        InitGameQuality();
        UpdateStringText();
    }

    void OnChangeLanguege(GameObject go)
    {

        // Simplified Chinese leads to Traditional, both other Chinese values lead to Dutch, and
        // English leads back to Chinese. A language outside this cycle stays as it is, though the
        // label is still refreshed.
        switch (StringUtil.currentLanguage)
        {
            case SystemLanguage.ChineseSimplified:
                StringUtil.SetLanguege(SystemLanguage.ChineseTraditional);
                break;
            case SystemLanguage.Chinese:
            case SystemLanguage.ChineseTraditional:
                StringUtil.SetLanguege(SystemLanguage.Dutch);
                break;
            case SystemLanguage.Dutch:
                StringUtil.SetLanguege(SystemLanguage.Turkish);
                break;
            case SystemLanguage.Turkish:
                StringUtil.SetLanguege(SystemLanguage.German);
                break;
            case SystemLanguage.German:
                StringUtil.SetLanguege(SystemLanguage.Russian);
                break;
            case SystemLanguage.Russian:
                StringUtil.SetLanguege(SystemLanguage.French);
                break;
            case SystemLanguage.French:
                StringUtil.SetLanguege(SystemLanguage.Japanese);
                break;
            case SystemLanguage.Japanese:
                StringUtil.SetLanguege(SystemLanguage.Korean);
                break;
            case SystemLanguage.Korean:
                StringUtil.SetLanguege(SystemLanguage.Portuguese);
                break;
            case SystemLanguage.Portuguese:
                StringUtil.SetLanguege(SystemLanguage.Spanish);
                break;
            case SystemLanguage.Spanish:
                StringUtil.SetLanguege(SystemLanguage.Italian);
                break;
            case SystemLanguage.Italian:
                StringUtil.SetLanguege(SystemLanguage.English);
                break;
            case SystemLanguage.English:
                StringUtil.SetLanguege(SystemLanguage.Chinese);
                break;
        }

        _view.languegeText.text = StringUtil.currentLanguageText;
    }

    public void UpdateStringText()
    {
        _view.titleText.text = StringUtil.GetText("option");
        _view.helpText.text = StringUtil.GetText("help");
        _view.musicText.text = StringUtil.GetText("music");
        _view.soundText.text = StringUtil.GetText("sound");
        _view.restoreText.text = StringUtil.GetText("restore");
        UpdateQualityText(qualityText);
    }

    private void InitGameQuality()
    {
        AssetsLoader.LoadTabelFromLocal("modelLevel", OnLoadOver);
    }

    private void OnLoadOver(string text)
    {
        // Rows must be separated by CRLF and columns by tabs. Each non-empty row needs a device
        // model and an integer level, or the indexing or int.Parse throws.
        string[] rows = text.Split(new string[] { "\r\n" }, System.StringSplitOptions.None);
        foreach (string row in rows)
        {
            if (row == string.Empty)
                continue;
            string[] units = row.Split(new string[] { "\t" }, System.StringSplitOptions.None);

            string devicemodel = units[0];
            int level = int.Parse(units[1]);
            // The first row whose model equals SystemInfo.deviceModel exactly decides the level.
            if (SystemInfo.deviceModel == devicemodel)
            {
                SetGameQuality(level);
                return;
            }
        }

        // No matching row gives level 1.
        SetGameQuality(1);
    }



    private void SetGameQuality(int level)
    {
        // Levels 0 and 1 turn light shadows off and show the cube's own shadow object; level 2
        // uses hard light shadows and hides it. Any other level sets neither the text nor the
        // shadows but is still passed to QualitySettings.
        if (level == 0)
        {
            qualityText = "fast";
            Main.instance.scenelight.shadows = LightShadows.None;
            Main.instance.playerCube.playerShadows.SetActive(true);
        }
        else if (level == 1)
        {
            qualityText = "normal";
            Main.instance.scenelight.shadows = LightShadows.None;
            Main.instance.playerCube.playerShadows.SetActive(true);
        }
        else if (level == 2)
        {
            qualityText = "best";
            Main.instance.scenelight.shadows = LightShadows.Hard;
            Main.instance.playerCube.playerShadows.SetActive(false);
        }

        // Selects the project quality level by index, so the table's levels must follow the order
        // of the project's quality list.
        QualitySettings.SetQualityLevel(level);
        UpdateQualityText(qualityText);
    }

    private void UpdateQualityText(string text)
    {
        // Both the "quality" prefix and the level name are looked up in the current language.
        _view.showShadowLabel.text = string.Format("{0}: {1}", StringUtil.GetText("quality"), StringUtil.GetText(text));
    }

    private void OnChangeQualityLevel(GameObject go)
    {
        // Cycles 0 to 1 to 2 and back to 0; any other current level falls back to 0.
        int newQualityLevel = 0;

        if (QualitySettings.GetQualityLevel() == 0)
        {
            newQualityLevel = 1;
        }
        else if (QualitySettings.GetQualityLevel() == 1)
        {
            newQualityLevel = 2;
        }
        else if (QualitySettings.GetQualityLevel() == 2)
        {
            newQualityLevel = 0;
        }

        SetGameQuality(newQualityLevel);
    }

    void InitShadowState()
    {
        if (PlayerPrefs.HasKey("isShowShadow"))
        {
            int shadowValue = PlayerPrefs.GetInt("isShowShadow");
            isShowShadow = shadowValue == 0 ? false : true;
        }
        else
        {
            isShowShadow = true;
        }

        UpdateShadowType();
    }

    void UpdateShadowType()
    {
        if (isShowShadow)
        {
            _view.showShadowLabel.gameObject.SetActive(false);
            _view.hideShadowLabel.SetActive(true);
            Main.instance.scenelight.shadows = LightShadows.Hard;
        }
        else
        {
            _view.showShadowLabel.gameObject.SetActive(true);
            _view.hideShadowLabel.SetActive(false);
            Main.instance.scenelight.shadows = LightShadows.None;
        }

    }


    void OnToggleShadow(GameObject go)
    {
        isShowShadow = !isShowShadow;
        PlayerPrefs.SetInt("isShowShadow", isShowShadow ? 1 : 0);
        UpdateShadowType();
    }

    void OnRestore(GameObject go)
    {
        playClickSound();
        // Grants no-ads only when the store inventory already lists the fixed no-ads product;
        // otherwise nothing changes.
        if (AndroidInAppPurchaseManager.Instance.Inventory.IsProductPurchased("com.zenlalor.whatjump.noads"))
        {
            Main.instance.isNoAds = true;
        }
    }

    void OnPlayNewPlayerGuide(GameObject go)
    {
        playClickSound();
        Close();
        // Frees the factory's send slot and sets the guide flag, then starts the game through the
        // start view with no clicked object.
        Main.instance.enemyFactory.firstEnemyController = null;
        Main.instance._needGuide = true;
        Main.instance.startMediator.OnStartGame(null);
    }

    void OnPlayOrStopMusic(GameObject go)
    {
        // Toggles from the stored flag, not from the audio state.
        if (isPlayingMusic)
        {
            PlayOrStopMusic(false);
        }
        else
        {
            PlayOrStopMusic(true);
        }
        playClickSound();
    }

    public void PlayOrStopMusic(bool isPlay)
    {
        if (!isPlay)
        {
            isPlayingMusic = false;
            AudioManager.instance.StopBackgroundEffect();
            // The button sprite switches between its on and off names to match.
            _view.musicButton.GetComponent<UISprite>().spriteName = "音乐关";
        }
        else
        {
            isPlayingMusic = true;
            AudioManager.instance.PlayBackgroundEffect();
            _view.musicButton.GetComponent<UISprite>().spriteName = "音乐开";
        }
    }

    /// <summary>
    /// Both start on; nothing here saves them between sessions.
    /// </summary>
    private bool isPlayingMusic = true;
    private bool isPlayingSounds = true;

    void OnPlayOrStopSounds(GameObject go)
    {
        if (isPlayingSounds)
        {
            PlayOrStopSounds(false);
        }
        else
        {
            PlayOrStopSounds(true);
        }
        playClickSound();
    }

    public void PlayOrStopSounds(bool isPLay)
    {


        if (!isPLay)
        {
            isPlayingSounds = false;
           _view.soundsBUtton.GetComponent<UISprite>().spriteName = "音效关";
        }
        else
        {
            isPlayingSounds = true;
            _view.soundsBUtton.GetComponent<UISprite>().spriteName = "音效开";
        }
        // The sound flag is handed to AudioManager.isPlayAudio, while music goes through the
        // background calls above.
        AudioManager.instance.isPlayAudio = isPlayingSounds;
    }

    /// <summary>
    /// The default of null lets code call this without a click. The tween is disabled and alpha set
    /// back to 1, so the setting button is not left part-faded.
    /// </summary>
    public void OnStopRecording(GameObject go = null)
    {
        playClickSound();
        _view.stopRecordingButton.SetActive(false);
        _view.startRecordingButton.SetActive(true);

        Main.instance.startView.settingButton.GetComponent<TweenAlpha>().enabled = false;
        Main.instance.startView.settingButton.GetComponent<UISprite>().alpha = 1;
    }

    void OnStartRecording(GameObject go)
    {
        playClickSound();
        // Enabling the TweenAlpha animates the setting button's alpha while the stop button is
        // shown.
        Main.instance.startView.settingButton.GetComponent<TweenAlpha>().enabled = true;
        _view.stopRecordingButton.SetActive(true);
        _view.startRecordingButton.SetActive(false);
    }

    void OnReturn(GameObject go)
    {
        playClickSound();
        Close();
    }



    private void playClickSound()
    {
        AudioManager.instance.Play("button", 4);
    }

    /// <summary>
    /// Tracks whether ShowView or Close ran last.
    /// </summary>
    public bool IsOpend { get { return _isOpend; } }

    public void ShowView()
    {
        _isOpend = true;
        _view.gameObject.SetActive(true);
    }

    public void Close()
    {
        _isOpend = false;
        _view.gameObject.SetActive(false);
    }
}

public class SettingView : MonoBehaviour
{
    /// <summary>
    /// 音乐按钮
    /// </summary>
    public GameObject musicButton;
    /// <summary>
    /// 声音按钮
    /// </summary>
    public GameObject soundsBUtton;
    /// <summary>
    /// 帮助
    /// </summary>
    public GameObject helpButton;
    /// <summary>
    /// 开始录屏按钮
    /// </summary>
    public GameObject startRecordingButton;
    /// <summary>
    /// 录屏开始按钮已选
    /// </summary>
    public GameObject startRecordingSelectedButton;
    /// <summary>
    /// 停止录屏按钮
    /// </summary>
    public GameObject stopRecordingButton;
    /// <summary>
    /// 录屏停止按钮已选
    /// </summary>
    public GameObject stopRecordingSelectedButton;
    /// <summary>
    /// 关闭按钮
    /// </summary>
    public GameObject closeButton;
    /// <summary>
    /// 恢复购买按钮
    /// </summary>
    public GameObject restoreButton;
    /// <summary>
    /// 显示和隐藏阴影切换
    /// </summary>
    public GameObject shadowToggleButton;
    /// <summary>
    /// 切换显示阴影按钮
    /// </summary>
    public GameObject hideShadowLabel;
    /// <summary>
    /// 切换隐藏阴影按钮
    /// </summary>
    public UILabel showShadowLabel;

    /// <summary>
    /// Created by init; the mediator keeps this view and wires its buttons when it is constructed.
    /// </summary>
    public SettingMediator mediator;

    public UILabel titleText;
    public UILabel musicText;
    public UILabel soundText;
    public UILabel helpText;
    public UILabel restoreText;
    /// <summary>
    /// Each click steps the language cycle, and languegeText then shows
    /// StringUtil.currentLanguageText.
    /// </summary>
    public GameObject languegeButton;
    public UILabel languegeText;

    public void init()
    {
        mediator = new SettingMediator(this);
    }
}
