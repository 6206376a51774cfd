//
// 游戏进度组件
//

using UnityEngine;

using System.Collections.Generic;

public class LevelProgressCompotent : MonoBehaviour
{
	// UI
	public UILabel mixScore;
	public UILabel maxScore;
	public UISlider progressSlider;
	public GameObject coinModel;
	public GameObject coinsContainer;

	// 玩家总前进距离
	private int _progressTotalScore = 0;
	private int _mixScore = 0;
	private int _maxScore = 0;

	// 金币列表
	private List<GameObject> coinObjectList = new List<GameObject>();

	// Use this for initialization
	void Start()
	{

	}

	void Awake()
	{

	}

	//设置最小值和最大值
	public void SetMixAndMaxScord(int mix, int max)
	{
		_mixScore = mix;
		_maxScore = max;
		// This span is the divisor in SetCoinList and updatePlayerProgress, so this method must
		// run first; for example, mix 100 and max 300 give 200.
		_progressTotalScore = max - mix;

		mixScore.text = string.Format("{0}", mix);
		maxScore.text = string.Format("{0}", max);
	}


	// 增加金币
	public void SetCoinList(List<int> coinList)
	{
		// 清除金币
		ClearCoins();

		for (int i = 0; i < coinList.Count; i++)
		{
			int score = coinList[i];

			// 计算位置
			float val = (float)(score - _mixScore) / (float)_progressTotalScore;

			int totalWidth = progressSlider.backgroundWidget.width;
			// val maps a score to a fraction of the span, and subtracting half the width makes the
			// slider centre zero; for example, score 150 with mix 100, span 200 and width 400
			// gives val 0.25 and outX -100.
			int outX = (int)(totalWidth * val) - totalWidth / 2;

			// 创建一个金币对象
			GameObject obj = GameObject.Instantiate(coinModel);
			// Each clone is tracked so the next SetCoinList call can destroy it.
			coinObjectList.Add(obj);

			// 显示出来
			obj.transform.parent = coinsContainer.transform;
			obj.transform.localScale = Vector3.one;
			obj.transform.localPosition = new Vector3(outX, 0, 0);
			obj.SetActive(true);
		}
	}


	// 清除金币
	private void ClearCoins()
	{
		// Count is read once because each pass removes index 0 and shrinks the list; detaching
		// before Destroy takes the coin out of the container at once.
		int totalCount = coinObjectList.Count;

		for (int j = 0; j < totalCount; j++)
		{
			GameObject obj = coinObjectList[0];
			coinObjectList.RemoveAt(0);

			//　销毁之
			obj.transform.parent = null;
			Destroy(obj);
		}

		coinObjectList.Clear();
	}


	// 更新玩家的走路进度距离
	public void updatePlayerProgress(int currentScord)
	{
		int runScore = currentScord - _mixScore;
		// For example, score 250 with mix 100 and span 200 sets the fill to 0.75.
		progressSlider.value = (float)runScore / (float)_progressTotalScore;

		// 更新内部列表显示
		UpdateCoinListDisplay();
	}


	// 更新金币的显示序列
	private void UpdateCoinListDisplay()
	{
	}
}
