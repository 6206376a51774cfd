/*
 * Pauses and resumes an Animator by toggling its enabled flag, starting paused from Awake, and
 * reports three stopping points through optional callbacks. SkipUIFinish arms a one-shot flag so
 * the next StopInUIFinish does nothing, while StopInStart and StopInLastFrame clear it.
 */
using UnityEngine;

public class AnimationEvent : MonoBehaviour {

	public Animator _animator;
	public System.Action StopInFirstFrameCallBack;
	public System.Action UIFinishCallBack;
	public System.Action UIAnimationPlayOverCallBack;

	private bool _isSkipUIFinishStop = false;

	void Awake ()
	{
		animator = GetComponent <Animator>();//获得当前动画器
		Stop ();//一开始就先暂停播放动画
	}

	public Animator animator {
		set {
			this._animator = value;
		}
		get {
			return this._animator;
		}
	}

	void Start () {
	}

	public void SkipUIFinish ()
	{
		_isSkipUIFinishStop = true;
	}

	public void StopInStart ()
	{
		_isSkipUIFinishStop = false;
		
		Stop ();
		
		if (StopInFirstFrameCallBack != null)
			StopInFirstFrameCallBack ();
	}

	public void StopInUIFinish ()
	{
		// The flag is consumed here, so one SkipUIFinish suppresses a single UIFinish stop.
		if (_isSkipUIFinishStop) {
			_isSkipUIFinishStop = false;
			return;
		}
		
		Stop ();
		
		if (UIFinishCallBack != null)
			UIFinishCallBack ();
	}
	
	public void Play ()
	{
		Continue ();
	}

	public void StopInLastFrame ()
	{
		_isSkipUIFinishStop = false;
		
		Stop ();

		if (UIAnimationPlayOverCallBack != null)
			UIAnimationPlayOverCallBack ();
	}

	private void Stop () {
		animator.enabled = false;
	}
	
	private void Continue () {
		animator.enabled = true;
	}

	public void PlayPlayerAnimation ()
	{
		Play ();
		// Replays state grounded on layer 0 from normalized time 0 after re-enabling the animator.
		animator.Play("grounded", 0, 0);
	}
}
