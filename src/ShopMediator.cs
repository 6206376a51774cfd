/*
 * Runs the character shop screen by building a 3D model for each role in a row under the view's
 * roles container, then reacting as the centre child changes. Each role carries an unlocked model
 * and, while locked, a locked model as well. Gold comes from Main.instance, and unlocks are
 * recorded there. The entry with id 8866 sorts first, sits on the "gift" layer and shows the
 * random-unlock button instead of play or unlock. Button handlers clear their own listener, play
 * the button animation and continue in its play-over callback.
 */
using UnityEngine;

public class ShopMediator
{
    private ShopView _view;

    public System.Action startGameCallBack;
    public System.Action openStartViewCallBack;

    /// <summary>
    /// Set by OnSelectedRole from the centred child's name; it stays null until something is
    /// centred.
    /// </summary>
    PlayerModelVo currentSelectRole;

    /// <summary>
    /// Horizontal local distance between neighbouring roles; role i is placed at x = 3 * i.
    /// </summary>
    float _roleOffsetSpace = 3;

    /// <summary>
    /// Replaced in initRoles by the price of role 8866; CanRandomUnlockRole compares gold against
    /// it.
    /// </summary>
    int randomUnlockRolePrice = 200;

    public ShopMediator(ShopView view)
    {
        // Order matters here: init wires the unlock button and the centre callback, initRoles
        // builds the models, and only then are the texts filled.
        _view = view;

        init();
        initRoles();

        UpdateStringText();
    }

    public void UpdateStringText()
    {
        _view.needScoreText.text = StringUtil.GetText("score");
        if (currentSelectRole != null)
            _view.roleName.text = StringUtil.GetText(currentSelectRole.roleName);
    }


    void initRoles()
    {
        randomUnlockRolePrice = Main.instance.GetRoleInfoById(8866).price;
        _view.rolesPlant.layer = 1 << LayerMask.NameToLayer("Default");

        
        // Puts 8866 first, then unlocked roles before locked ones, each group by ascending price.
        // For example, 8866, an unlocked role at 0, and locked roles at 100 and 50 end up as
        // [8866, 0, 50, 100]. Other methods index roleModels by child position, so this order must
        // match the built children.
        Main.instance.roleModels.Sort((x, y) =>
        {
            if (y.id == 8866)
                return x.id == 8866 ? 0 : 1;
            if(x.id == 8866)
                return -1;
            else
            {
                if (x.isUnlock == y.isUnlock)
                    return x.price.CompareTo(y.price);
                else
                    return y.isUnlock.CompareTo(x.isUnlock);
            }
        });

        // Creates one holder per role even when its model fails to load. This keeps the child
        // index aligned with roleModels.
        for (int i = 0; i < Main.instance.roleModels.Count; i++)
        {
            PlayerModelVo roleInfo = Main.instance.roleModels[i];

            GameObject role = new GameObject();
            role.name = roleInfo.id.ToString();
            role.transform.parent = _view.rolesContainer.transform;
            // With a spacing of 3, index 0 sits at x 0 and index 2 at x 6.
            role.transform.localPosition = new Vector3(_roleOffsetSpace * i, 0, 0);
            role.transform.rotation = Quaternion.identity;
            role.transform.localScale = Vector3.one;
            // Spin starts off; OnSelectedRole turns it on only for the centred unlocked role or
            // 8866.
            role.AddComponent<Spin>().enabled = false;

            string path = "fbx/roles/";
            string modelPath = path + roleInfo.modelResoundName;
            GameObject model = Resources.Load(modelPath) as GameObject;
            if (model == null)
            {

                Debug.LogError("++++++++++" + roleInfo.modelResoundName);
                // Skipping leaves an empty holder with no unlockState or lockState child.
                continue;
            }

            //加载解锁状态的角色
            GameObject unlockState = GameObject.Instantiate(model);
            unlockState.name = "unlockState";
            unlockState.transform.parent = role.transform;
            unlockState.transform.localPosition = Vector3.zero;
            unlockState.transform.localScale = Vector3.one;
            unlockState.transform.localEulerAngles = new Vector3(0, 180, 0);
            if (roleInfo.id == 8866)
            {
                unlockState.gameObject.layer = LayerMask.NameToLayer("gift");
            }


            // Role 8866 never gets a locked model, so it always shows its unlocked model.
            if (!roleInfo.isUnlock && roleInfo.id != 8866)
            {
                //加载锁定状态的角色
                path = "fbx/lockRoles/";
                modelPath = path + roleInfo.modelResoundName;

                GameObject lockState = GameObject.Instantiate(Resources.Load(modelPath)) as GameObject;
                lockState.name = "lockState";
                lockState.transform.parent = role.transform;
                lockState.transform.localPosition = Vector3.zero;
                lockState.transform.localScale = Vector3.one;
                lockState.transform.localEulerAngles = new Vector3(0, 180, 0);
                lockState.SetActive(true);

                // The unlocked model stays in the hierarchy but hidden; SetRoleLockState later
                // swaps the two.
                unlockState.SetActive(false);
            }

        }
    }

    /// <summary>
    /// Assumes childCenter's child i corresponds to roleModels[i]. It swaps models for every
    /// unlocked role.
    /// </summary>
    void UpdateRolesLockState()
    {
        Transform rolesContainer = _view.childCenter.transform;
        for (int i = 0; i < rolesContainer.childCount; i++)
        {
            PlayerModelVo roleInfo = Main.instance.roleModels[i];
            Transform role = rolesContainer.GetChild(i).gameObject.transform;

            if (roleInfo.isUnlock)
            {
                SetRoleLockState(role);
            }
        }
    }

    /// <summary>
    /// Finds the holder by name, since holders are named with the role id.
    /// </summary>
    public void SetRoleLockStateById(int roleId)
    {
        PlayerModelVo roleInfo = Main.instance.GetRoleInfoById(roleId);
        Transform role = _view.childCenter.transform.FindChild(roleInfo.id.ToString());

        SetRoleLockState(role);
    }

    public void SetRoleLockState(Transform role)
    {
        Transform unlockState = role.FindChild("unlockState");

        // If the unlocked model is already visible, nothing changes, so calling this twice is
        // harmless.
        if (unlockState != null && unlockState.gameObject.activeSelf)
            return;

        unlockState.gameObject.SetActive(true);

        Transform lockState = role.FindChild("lockState");
        lockState.gameObject.SetActive(false);
    }

    void init()
    {
        UIEventListener.Get(_view.unlockButton).onClick = OnUnlockRole;
        // The centre component calls OnSelectedRole whenever a different child becomes centred.
        _view.childCenter.ChildOnCenterChangedCallBack = OnSelectedRole;
    }

    void OnSelectedRole()
    {
        int roleId = 0;
        // If the name does not parse, roleId stays 0 and the lookup is done with id 0.
        int.TryParse(_view.childCenter.centerChild.name, out roleId);
        currentSelectRole = Main.instance.GetRoleInfoById(roleId);
        _view.roleName.text = StringUtil.GetText(currentSelectRole.roleName);

        // A nonzero needScore shows the score requirement instead of the gold price.
        if (currentSelectRole.needScore != 0)
        {
            _view.priceContainer.SetActive(false);
            _view.needScoreContainer.SetActive(true);
            _view.needScore.text = currentSelectRole.needScore.ToString();
        }
        else
        {
            _view.priceContainer.SetActive(true);
            _view.needScoreContainer.SetActive(false);
            _view.price.text = currentSelectRole.price.ToString();
        }

        ResetPlayOrUnlcokButton();
        playClickSound();

        Transform rolesContainer = _view.childCenter.transform;
        for (int i = 0; i < rolesContainer.childCount; i++)
        {
            GameObject go = rolesContainer.GetChild(i).gameObject;

            // Highlights the centred role by scaling it to 2 and lifting it to y 0.5 over 0.3
            // seconds. A previously enlarged role (scale above 1) is shrunk back, lowered to 0 and
            // stops spinning.
            if (go == _view.childCenter.centerChild)
            {
                if (currentSelectRole.isUnlock || currentSelectRole.id == 8866)
                    go.GetComponent<Spin>().enabled = true;
                else
                    go.GetComponent<Spin>().enabled = false;

                TweenScale.Begin(go, 0.3F, new Vector3(2f, 2f, 2f));
                TweenPosition.Begin(go, 0.3F, new Vector3(go.transform.localPosition.x, 0.5f, go.transform.localPosition.z), false);
            }
            else if (go.transform.localScale.x > 1)
            {
                go.GetComponent<Spin>().enabled = false;
                TweenScale.Begin(go, 0.3F, Vector3.one);

                TweenPosition.Begin(go, 0.3F, new Vector3(go.transform.localPosition.x, 0f, go.transform.localPosition.z), false);
                TweenRotation.Begin(go, 0.3F, new Quaternion(0f, 0f, 0f, 0f));
            }
        }
    }

    void OnOpenPayPanel(GameObject go)
    {
        // Clearing the listener before the animation blocks repeated clicks. AddButtonsListner
        // restores it on the next ShowView.
        UIEventListener.Get(_view.openPayButton).onClick = null;
        playClickSound();
        _view.buttonUiAnimation.SkipUIFinish();
        _view.buttonUiAnimation.Play();
        // OpenPayPanel runs only once the button animation finishes playing.
        _view.buttonUiAnimation.UIAnimationPlayOverCallBack = OpenPayPanel;
    }

    void OpenPayPanel()
    {
        Close();
        Main.instance.goldShopMediator.ShowView();
    }

    void OnReturnHome(GameObject go)
    {
        UIEventListener.Get(_view.returnHomeButton).onClick = null;
        playClickSound();
        _view.buttonUiAnimation.SkipUIFinish();
        _view.buttonUiAnimation.Play();
        _view.buttonUiAnimation.UIAnimationPlayOverCallBack = returnHome;
    }

    void returnHome()
    {
        Close();
        // The callback must be assigned before this runs; it is invoked without a null check.
        openStartViewCallBack();
    }

    void OnOpenRanking(GameObject go)
    {
        playClickSound();
    }



    private void playClickSound()
    {
        AudioManager.instance.Play("button", 4);
    }

    /// <summary>
    /// Set true by ShowView and false by Close.
    /// </summary>
    private bool _isOpend = false;
    public bool IsOpend { get { return _isOpend; } }

    public void AddButtonsListner()
    {
        UIEventListener.Get(_view.randomUnlockRoleButton).onClick = OnRandomUnlockRole;
        UIEventListener.Get(_view.PlayButton).onClick = OnStartGame;
        UIEventListener.Get(_view.returnHomeButton).onClick = OnReturnHome;
        UIEventListener.Get(_view.openPayButton).onClick = OnOpenPayPanel;
        UIEventListener.Get(_view.noAdsButton).onClick = OnRemoveAds;
    }

    void RemoveButtonsListener()
    {
        UIEventListener.Get(_view.randomUnlockRoleButton).onClick = null;
        UIEventListener.Get(_view.PlayButton).onClick = null;
        UIEventListener.Get(_view.returnHomeButton).onClick = null;
        UIEventListener.Get(_view.openPayButton).onClick = null;
        UIEventListener.Get(_view.noAdsButton).onClick = null;
    }


    public void ShowView()
    {
        AddButtonsListner();
        UpdateUnlockRoleNumber();
        // On first show nothing is centred yet, so index 0 is centred and the selection handler
        // runs directly to fill the labels and buttons.
        if (_view.childCenter.centerChild == null)
        {
            _view.childCenter.CenterIndex = 0;
            OnSelectedRole();
        }

        _isOpend = true;
        _view.rolesPlant.SetActive(true);
        _view.gameObject.SetActive(true);
        PlayButtonAnimation();
    }

    public bool CanRandomUnlockRole()
    {
        // Returns false when no locked ids remain. Otherwise it compares gold with
        // randomUnlockRolePrice: with a price of 200, 150 gold gives false and 200 gives true.
        if (Main.instance.lockedRoleIds.Count == 0)
            return false;

        if (randomUnlockRolePrice <= Main.instance.totalGold)
            return true;

        return false;
    }

    public void OnRandomUnlockRole(GameObject go = null)
    {
        if (CanRandomUnlockRole())
        {
            // Disabling drag and removing every button listener keeps the player from scrolling or
            // clicking while the unlock plays.
            _view.dragCollider.SetActive(false);
            _view.buttonUiAnimation.StopInFirstFrameCallBack = null;
            _view.buttonUiAnimation.UIFinishCallBack = null;
            _view.buttonUiAnimation.UIAnimationPlayOverCallBack = null;
            _view.buttonUiAnimation.SkipUIFinish();
            _view.buttonUiAnimation.Play();
            RemoveButtonsListener();
            // The charge uses the currently selected role's price, which is 8866's while its
            // button is shown.
            Main.instance.totalGold = Main.instance.totalGold - currentSelectRole.price;
            int roleId = GetRandomUnlockRoleId();
            Main.instance.UnlockRoleById(roleId);
            Transform role = _view.childCenter.transform.FindChild(roleId.ToString());
            role.GetComponent<Spin>().enabled = true;
            TweenScale.Begin(role.gameObject, 0.3F, new Vector3(1.5f, 1.5f, 1.5f));

            AudioManager.instance.Play("unlockRoleNew", 4);
            UpdateUnlockRoleNumber();
            SetRoleLockState(role);

            // The gift entry is hidden, and the unlocked role is moved into its place at the
            // front.
            Transform randomUnlockRole = _view.childCenter.transform.FindChild("8866");
            randomUnlockRole.gameObject.SetActive(false);

            resetRoleToGiftPosition(roleId);
            _view.RandomUnlockRoleEffect();
            
            Umeng.GA.Buy(string.Format("购买随机角色:{0}", Main.instance.GetRoleInfoById(roleId).roleName), 1, currentSelectRole.price);
        }
        else
        {
            playClickSound();
        }
    }

    int GetRandomUnlockRoleId()
    {
        // The integer overload of Random.Range excludes its max, so the index is 0 to Count - 1.
        // CanRandomUnlockRole has already ensured Count is above zero.
        int tempIndex = UnityEngine.Random.Range(0, Main.instance.lockedRoleIds.Count);

        return Main.instance.lockedRoleIds[tempIndex];
    }

    void OnRemoveAds(GameObject go)
    {
        playClickSound();
        GameBillingManager.purchase("com.zenlalor.whatjump.noads");
    }

    void UpdateUnlockRoleNumber()
    {
        // Both numbers drop by one before display: with 10 models of which 4 are unlocked, the
        // label reads "3/9".
        int totalRoleNumber = Main.instance.roleModels.Count - 1;
        int unlockRoleNumber = GetUnlockRoleCount() - 1;
        _view.unlockRoleNumberLabel.text = string.Format("{0}/{1}", unlockRoleNumber, totalRoleNumber);
    }

    /// <summary>
    /// Counts the isUnlock flags across all roleModels.
    /// </summary>
    int GetUnlockRoleCount()
    {
        int unlockRoleCount = 0;
        for (int i = 0; i < Main.instance.roleModels.Count; i++)
        {
            PlayerModelVo roleInfo = Main.instance.roleModels[i];

            if (roleInfo.isUnlock)
            {
                unlockRoleCount++;
            }
        }

        return unlockRoleCount;
    }

    public void Close()
    {
        _isOpend = false;
        _view.rolesPlant.SetActive(false);
        _view.gameObject.SetActive(false);
        // The lock sign is hidden as well, so it is not left visible on the next show.
        _view.lockSign.SetActive(false);
    }

    void OnStartGame(GameObject go)
    {
        UIEventListener.Get(_view.PlayButton).onClick = null;
        playClickSound();
        // The chosen role id is stored before the animation, so StartGame only closes and
        // continues.
        Main.instance.SetPlayerRoleId(currentSelectRole.id);
        _view.buttonUiAnimation.SkipUIFinish();
        _view.buttonUiAnimation.UIAnimationPlayOverCallBack = StartGame;
        _view.buttonUiAnimation.Play();

    }

    void StartGame()
    {
        Close();
        startGameCallBack();
    }

    void OnUnlockRole(GameObject go)
    {
        // Roles that carry a score requirement cannot be bought with gold here.
        if (currentSelectRole.needScore > 0)
        {
            return;
        }

        // Gold equal to the price is enough: a price of 100 with 100 gold leaves 0.
        if (currentSelectRole.price <= Main.instance.totalGold)
        {
            Main.instance.totalGold = Main.instance.totalGold - currentSelectRole.price;
            Main.instance.UnlockRoleById(currentSelectRole.id);
            _view.childCenter.centerChild.GetComponent<Spin>().enabled = true;
            ResetPlayOrUnlcokButton();
            AudioManager.instance.Play("unlockRoleNew", 4);
            UpdateUnlockRoleNumber();
            // Swaps the centred holder to its unlocked model.
            SetRoleLockState(_view.childCenter.centerChild.transform);
            Umeng.GA.Buy(string.Format("购买角色:{0}", currentSelectRole.roleName), 1, currentSelectRole.price);
        }
        else
        {
            playClickSound();
        }
    }

    void ResetPlayOrUnlcokButton()
    {
        // An unaffordable price is greyed. The unlocked branch below resets it to white anyway.
        if (currentSelectRole.price > Main.instance.totalGold)
        {
            _view.price.color = new Color(0.7647059f, 0.7647059f, 0.7647059f);
        }
        else
        {
            _view.price.color = Color.white;
        }

        // For 8866 only the random-unlock button shows; otherwise an unlocked role gets Play, and
        // a locked role gets Unlock plus the lock sign.
        if (currentSelectRole.id == 8866)
        {
            _view.randomUnlockRoleButton.SetActive(true);
            _view.PlayButton.SetActive(false);
            _view.unlockButton.SetActive(false);
            _view.lockSign.SetActive(false);
        }
        else
        {
            _view.randomUnlockRoleButton.SetActive(false);
            if (currentSelectRole.isUnlock)
            {
                _view.PlayButton.SetActive(true);
                _view.unlockButton.SetActive(false);
                _view.lockSign.SetActive(false);
                _view.price.color = Color.white;
            }
            else
            {
                _view.PlayButton.SetActive(false);
                _view.unlockButton.SetActive(true);
                _view.lockSign.SetActive(true);
            }
        }
    }

    void PlayButtonAnimation()
    {
        _view.buttonUiAnimation.Play();
    }


    /// <summary>
    /// 重置被选中的角色到礼物盒子的位置
    /// </summary>
    void resetRoleToGiftPosition(int targetRoleId)
    {
        // The role is snapped to x 0 and tweened up to (0, 0.5, 0), into the slot that 8866 takes
        // at index 0.
        Transform role = _view.childCenter.transform.FindChild(targetRoleId.ToString());

        float defaultX = role.localPosition.x;

        role.localPosition = Vector3.zero;

        TweenPosition.Begin(role.gameObject, 0.3F, new Vector3(0, 0.5f, 0), false);

        for (int i = 0; i < _view.childCenter.transform.childCount; i++)
        {
            Transform tempRole = _view.childCenter.transform.GetChild(i);

            // Closes the gap the role left: with the role at x 9, roles at 12 and 15 move to 9 and
            // 12. The moved role is already at 0, so it is not shifted.
            if (tempRole.localPosition.x > defaultX)//当前位置
            {
                tempRole.localPosition = new Vector3(tempRole.localPosition.x - _roleOffsetSpace, 0f, 0f);

            }
        }
    }

    /// <summary>
    /// 解锁角色后滚动
    /// </summary>
    public void MoveAllRolesToNextPosition()
    {
        for (int i = 0; i < _view.childCenter.transform.childCount; i++)
        {
            Transform tempRole = _view.childCenter.transform.GetChild(i);

            // 8866 keeps its place while every other role tweens 3 units to the right.
            if (tempRole.name == "8866")
                continue;

            Vector3 tempPosition = new Vector3(tempRole.localPosition.x + _roleOffsetSpace, 0f, 0f);
            TweenPosition.Begin(tempRole.gameObject, 0.3F, tempPosition, false);

            // Enlarged roles are shrunk to normal size and stop spinning, as in OnSelectedRole.
            if (tempRole.transform.localScale.x > 1)
            {
                tempRole.GetComponent<Spin>().enabled = false;

                TweenScale.Begin(tempRole.gameObject, 0.3F, Vector3.one);
                TweenRotation.Begin(tempRole.gameObject, 0.3F, new Quaternion(0f, 0f, 0f, 0f));
            }

        }
    }

}
