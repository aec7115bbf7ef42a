using Larvalabs.NTile;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pooled visitor driven by GuestState: Delay, Enter, MoveWait, Wait, MoveExit, then Exit, each
/// state running one coroutine.
/// </summary>
public class CookGuest : MonoBehaviour
{
	public enum GuestState
	{
		None,

		Delay,//대기 시간
		
		Enter,//입장 이펙트

		MoveWait,//이동

		Wait,//잠시 대기 상태

		MoveExit,//이동

		JumpEvent,//점프 이벤트

		GreetingEvent,//인사 이벤트
		
		Exit,//종료
	}
	
	/// <summary>
	/// Values mirror CookUnitAnimator.AniState one to one, since SetAniState casts between them;
	/// keep both enums in the same order.
	/// </summary>
	public enum AnimationState
	{
		Idle,
		Walk,
		Jump,
		Greeting,
		GreetingEvent,
	}
	
	private const float DefaultMoveSpeed = 0.1f;
	public CookUnitAnimator unitAnimator;
	private GameObject ui_talk_balloon;
	private UILabel ui_talk_text;
	public Transform transCache { get; private set; }
	public Transform unitCenter { get; private set; }
	public int GuestID { get { return this.cookGuestData == null ? 0 : this.cookGuestData.id; } }
	public float delay { get; set; }
	public ExportCookGuest cookGuestData;
	[SerializeField]
	private Vector3 enterPosition;
	public Vector3 EnterPosition { get { return this.enterPosition; } set { this.enterPosition = value; } }
	[SerializeField]
	private Vector3 waitPosition;
	public Vector3 WaitPosition { get { return this.waitPosition; } set { this.waitPosition = value; } }
	[SerializeField]
	private Vector3 exitPosition;
	public Vector3 ExitPosition { get { return this.exitPosition; } set { this.exitPosition = value; } }
	public bool DirectionRight
	{
		get { return this.unitAnimator.DirectionRight; }
		set { this.unitAnimator.DirectionRight = value; }
	}
	[SerializeField]
	private GuestState guestState;
	public GuestState state
	{
		get { return this.guestState; }
		private set
		{
			if (this.guestState != value)
			{
				this.prevState = this.guestState;
				this.guestState = value;
			}
		}
	}
	public GuestState prevState { get; private set; }
	[SerializeField]
	private ExportCookGuestTalk.TalkState talkState;
	public ExportCookGuestTalk.TalkState TalkState { get { return this.talkState; } private set { this.talkState = value; } }
	[SerializeField]
	private ExportCookGuestTalk cookGuestTalk;
	public Action<CookGuest> onGuestStateEvent;
	[SerializeField]
	private int orderDepth;
	public int OrderDepth {
		get { return this.orderDepth; }
		// Guest sprites get orderDepth*100+50, so depth 2 maps to 250, leaving room per guest for
		// the balloon widgets shifted by whole hundreds.
		set { this.orderDepth = value; this.unitAnimator.DepthOrder = this.orderDepth * 100 + 50;  this.SetOrderLayerTalkBalloon(this.orderDepth); }
	}
	[SerializeField]
	private float moveSpeed = 1f;
	/// <summary>
	/// With the default factor of 1 this moves 0.1 world units per second; Awake picks a factor
	/// between 0.5 and 1.2.
	/// </summary>
	private float MoveSpeedFinal { get { return DefaultMoveSpeed * this.moveSpeed; } }

	// 풀링
	static Transform transformPool;
	/// <summary>
	/// One stack per guest id, so a released object only comes back for the same id.
	/// </summary>
	static Dictionary<int, Stack<GameObject>> _dicPool = new Dictionary<int, Stack<GameObject>>();

	public static GameObject GetObject(int _id)
	{
		if( transformPool == null )
		{
			// A new pool root means the old one and the objects pooled under it are gone.
			_dicPool.Clear();
			GameObject pool = GameObject.Find( "GameObjectPool" );
			if( pool == null )
				pool = new GameObject( "GameObjectPool" );

			transformPool	= pool.transform;
			// The pool root is inactive, so any object parented to it stays hidden until it is
			// taken out again.
			pool.SetActive( false );
		}

		Stack<GameObject>	stack	= null;
		if( _dicPool.ContainsKey( _id ) ){
			stack = _dicPool[ _id ];
		}else{
			stack	= new Stack<GameObject>();
			_dicPool.Add( _id, stack );
		}

		GameObject			result	= null;
		if( stack.Count > 0 ){
			result	= stack.Pop();
		}else{
			// Only reached when the stack is empty; the prefab path comes from the guest data's
			// res field.
			var dataItem   = UnitySingleton<DataManager>.Instance.GetCookGuestByID(_id);
            GameObject obj = ResourceHelper.LoadAssetPrefab(string.Format("Prefab/Guest/{0}", dataItem.res));
			result		   = GameObject.Instantiate( obj, Vector3.zero, Quaternion.identity, transformPool ) as GameObject;
			result.name	   = obj.name;
		}
		return result;
	}
	
	/// <summary>
	/// Objects whose id never went through GetObject have no stack and are not pooled by this call.
	/// </summary>
	public static void ReleaseObject( int _id, GameObject obj )
	{
		if( _dicPool.ContainsKey( _id ) )
		{
			Stack<GameObject> stack = _dicPool[ _id ];
			obj.transform.parent	= transformPool;
			stack.Push( obj );
		}
	}

	private void Awake()
	{
		this.transCache = this.transform;
		this.unitCenter = this.transCache.Find("center");
		this.unitAnimator = this.unitCenter.GetComponentInChildren<CookUnitAnimator>();
		if( this.unitAnimator == null )
			this.unitAnimator = this.unitCenter.gameObject.AddComponent<CookUnitAnimator>();

		this.SetSpeed(UnityEngine.Random.Range(0.5f, 1.2f));
		// Sets prevState to None as well, since the backing field starts as None and the setter
		// ignores equal values.
		this.state = GuestState.None;
	}
	
	private void OnEnable()
	{
		// Re-enabling restarts the current state's coroutine, because Unity stops coroutines when
		// the object is disabled.
		if(this.state != GuestState.None)
			this.SetGuestState(this.state, true);
	}
	
	private void Start()
	{

	}
	
	public void SetSpeed(float speed)
	{
		this.moveSpeed = speed;
		this.unitAnimator.Speed = this.moveSpeed;
	}

	private float touch_time = 0f;
	private void OnClick()
	{
		// Taps count only while the guest is walking or waiting, not while it fades in, fades out
		// or plays an event pose.
		if(this.state != GuestState.MoveWait && this.state != GuestState.Wait && this.state != GuestState.MoveExit)
			return;
		
		float curTime = Time.time;
		// Ignores taps that come less than one second after the last accepted one.
		if(this.touch_time + 1f > curTime)
			return;
		
		this.touch_time = curTime;
		List<ExportCookGuestTalk> list = UnitySingleton<DataManager>.Instance.GetCookGuestTalkListByState(ExportCookGuestTalk.TalkState.Touch);
		if(list != null && list.Count > 0)
		{
			int index = UnityEngine.Random.Range(0, list.Count);
			this.ShowTalkBalloon(list[index].Text);
		}
	}
	
	private void LoadTalkRandomData()
	{
		this.TalkState = ExportCookGuestTalk.TalkState.None;
		this.cookGuestTalk = UnitySingleton<DataManager>.Instance.GetCookGuestTalkByRandom();
		if(this.cookGuestTalk != null)
			this.TalkState = this.cookGuestTalk.state;
	}
	
	private void LoadTalkBalloon()
	{
		if(this.ui_talk_balloon == null)
		{
			GameObject go = ResourceHelper.LoadAssetPrefab("Prefab/CookingTown/ui_talk_balloon");
			this.ui_talk_balloon = NGUITools.AddChild(this.gameObject, go);
			this.ui_talk_balloon.transform.localPosition = new Vector3(0f, 100f);
			this.ui_talk_text = this.ui_talk_balloon.GetComponentInChildren<UILabel>();
			this.SetOrderLayerTalkBalloon(this.orderDepth);
		}
	}
	
	private void SetOrderLayerTalkBalloon(int depth)
	{
		if(this.ui_talk_balloon == null)
			return;

		// Shifts by the change from the depth applied last time, so calling this again with the
		// same depth leaves the widgets as they are. For example, going from depth 1 to depth 3
		// adds 200.
		int orderDepth = (depth - this.talk_depth) * 100;
		this.talk_depth = depth;
		UIWidget[] arrWidgets = this.ui_talk_balloon.GetComponentsInChildren<UIWidget>(true);
		for(int i=0; i<arrWidgets.Length; ++i)
			arrWidgets[i].depth += orderDepth;
	}

	/// <summary>
	/// Holds the depth last applied to the balloon widgets and starts at 0, so the first call
	/// shifts them by the whole depth times 100.
	/// </summary>
	private int talk_depth = 0;
	private void ShowTalkBalloon(string talk_text)
	{
		// Stops any balloon already showing so that its timer cannot hide the new text early.
		this.HideTalkBalloon();
		this.TalkBalloonRoutine = StartCoroutine(this.ShowTalkBalloonRoutine(talk_text));
	}
	
	private void HideTalkBalloon()
	{
		if(this.ui_talk_balloon != null)
		{
			this.ui_talk_balloon.SetActive(false);
			if(this.TalkBalloonRoutine != null)
				StopCoroutine(this.TalkBalloonRoutine);
		}
	}
	
	private Coroutine TalkBalloonRoutine = null;
	private IEnumerator ShowTalkBalloonRoutine(string talk_text)
	{
		this.LoadTalkBalloon();
		this.ui_talk_text.text = talk_text;
		this.ui_talk_balloon.SetActive(true);
		
		// A voice clip plays only while no popup is open.
		if(UIPopupBase.PopupCount == 0)
		{
			if(this.cookGuestData.gender == 1)	// 남
			{
				// The male clip is picked from 11 enum entries that follow
				// MALE_1, so they must stay consecutive in SoundClip.
				int rs = UnityEngine.Random.Range(0, 11);
				UnitySingleton<SoundManager>.Instance.PlayEFT((SoundClip)((int)SoundClip.MALE_1 + rs), 1f);
			}
			else//여
			{
				// The female clip is picked from 3 consecutive entries starting at
				// FEMALE_1.
				int rs = UnityEngine.Random.Range(0, 3);
				UnitySingleton<SoundManager>.Instance.PlayEFT((SoundClip)((int)SoundClip.FEMALE_1 + rs), 1f);
			}
		}
		
		yield return new WaitForSeconds(3.5f);
		this.ui_talk_balloon.SetActive(false);
	}
	
	public void SetGuestStatePrev()
	{
		this.SetGuestState(this.prevState);
	}
	
	public void SetGuestState(GuestState _state, bool is_restart = false)
	{
		// Setting the same state again is ignored unless it is a restart, so the running routine
		// keeps going and no event fires.
		if(this.state == _state && !is_restart)
			return;
		
		this.state = _state;
		if(this.stateRoutine != null)
			StopCoroutine(this.stateRoutine);
		// Every state change first resets the pose to Idle; each state routine then sets its own
		// pose.
		this.SetAniState(CookUnitAnimator.AniState.Idle);
		
		if( this.state == GuestState.Delay )
		{
			this.stateRoutine = StartCoroutine( this.DoDelayRoutine() );
		}
		else if( this.state == GuestState.Enter )
		{
			this.stateRoutine = StartCoroutine( this.DoEnterRoutine() );
		}
		else if( this.state == GuestState.MoveWait )
		{
			this.stateRoutine = StartCoroutine( this.DoMoveWaitRoutine() );
		}
		else if( this.state == GuestState.Wait )
		{
			this.stateRoutine = StartCoroutine( this.DoWaitRoutine() );
		}
		else if( this.state == GuestState.MoveExit )
		{
			this.stateRoutine = StartCoroutine( this.DoMoveExitRoutine() );
		}
		else if (this.state == GuestState.Exit)
		{
			this.stateRoutine = StartCoroutine (this.DoExitRoutine ());
		}
		else if( this.state == GuestState.JumpEvent )
		{
			this.stateRoutine = StartCoroutine( this.DoJumpEventRoutine() );
		}
		else if( this.state == GuestState.GreetingEvent )
		{
			this.stateRoutine = StartCoroutine( this.DoGreetingEventRoutine() );
		}
		else
		{
			this.stateRoutine = null;
		}
		
		if(this.onGuestStateEvent != null)
			this.onGuestStateEvent(this);
	}
	
	public void SetAniState(AnimationState state)
	{
		this.SetAniState((CookUnitAnimator.AniState)state);
	}
		
	public void SetAniState(CookUnitAnimator.AniState state)
	{
		this.unitAnimator.SetAniState(state);
	}

	private void SetAlpha(float alpha)
	{
		this.unitAnimator.SetSpriteAlpha(alpha);
	}
	
	private Coroutine stateRoutine;
	private IEnumerator DoDelayRoutine()
	{
		this.HideTalkBalloon();
		if( this.delay > 0f )
		{
			// Only the visual child is hidden during the delay; it is shown again when Enter
			// starts.
			this.unitCenter.gameObject.SetActive(false);
			yield return new WaitForSeconds(this.delay);
		}
		
		this.SetGuestState(GuestState.Enter);
	}

	private IEnumerator DoEnterRoutine()
	{
		// Picks a fresh random talk line on each entry, and that line decides whether the balloon
		// appears on enter, at order or on exit.
		this.LoadTalkRandomData();

		this.unitCenter.gameObject.SetActive(true);
		this.transCache.position = this.EnterPosition;
		float prev_speed = this.moveSpeed;
		// The greeting plays at a fixed speed of 1.2; the guest's own speed is restored after the
		// fade-in.
		this.SetSpeed(1.2f);
		this.SetAniState(CookUnitAnimator.AniState.GreetingEvent);

		float fs = 0f;
		// The fade-in takes about one second, since fs counts seconds of deltaTime.
		while(fs < 1f)
		{
			fs += Time.deltaTime;
			float alpha = Mathf.Lerp(0f, 1f, fs);
			this.SetAlpha(alpha);
			yield return null;
		}

		this.SetAlpha(1f);
		yield return new WaitForSeconds(0.5f);
		this.SetSpeed(prev_speed);
		this.SetGuestState(GuestState.MoveWait);
	}
	
	private IEnumerator DoMoveWaitRoutine()
	{
		this.SetAniState(CookUnitAnimator.AniState.Walk);
		
		if(this.TalkState == ExportCookGuestTalk.TalkState.Enter)
			this.ShowTalkBalloon(this.cookGuestTalk.Text);

		// Only x changes, and the walk goes toward WaitPosition along the facing direction. If
		// WaitPosition lies behind the guest, the check passes on the first frame and the guest
		// snaps onto it.
		Vector3 pos = this.transCache.position;
		while(true)
		{
			if(this.DirectionRight)
			{
				pos.x += Time.deltaTime * this.MoveSpeedFinal;
				if(this.WaitPosition.x <= pos.x)
				{
					pos.x = this.WaitPosition.x;
					break;
				}
			}
			else
			{
				pos.x -= Time.deltaTime * this.MoveSpeedFinal;
				if(this.WaitPosition.x >= pos.x)
				{
					pos.x = this.WaitPosition.x;
					break;
				}
			}
			this.transCache.position = pos;
			yield return null;
		}
		
		this.transCache.position = pos;
		this.SetGuestState(GuestState.Wait);
	}
	
	private IEnumerator DoWaitRoutine()
	{
		this.SetAniState(CookUnitAnimator.AniState.Idle);
		if(this.TalkState == ExportCookGuestTalk.TalkState.Order)
			this.ShowTalkBalloon(this.cookGuestTalk.Text);

		// The guest pauses for 2.5 to 4 seconds before leaving.
		yield return new WaitForSeconds(UnityEngine.Random.Range(2.5f, 4f));
		this.SetGuestState(GuestState.MoveExit);
	}
	
	private IEnumerator DoMoveExitRoutine()
	{
		this.SetAniState(CookUnitAnimator.AniState.Walk);

		if(this.TalkState == ExportCookGuestTalk.TalkState.Exit)
			this.ShowTalkBalloon(this.cookGuestTalk.Text);

		Vector3 pos = this.transCache.position;
		while(true)
		{
			if(this.DirectionRight)
			{
				pos.x += Time.deltaTime * this.MoveSpeedFinal;
				if(this.ExitPosition.x <= pos.x)
				{
					pos.x = this.ExitPosition.x;
					break;
				}
			}
			else
			{
				pos.x -= Time.deltaTime * this.MoveSpeedFinal;
				if(this.ExitPosition.x >= pos.x)
				{
					pos.x = this.ExitPosition.x;
					break;
				}
			}
			this.transCache.position = pos;
			yield return null;
		}
		
		this.transCache.position = pos;
		this.SetAniState(CookUnitAnimator.AniState.Idle);

		// After a short 0.2 s pause the guest fades out over about one second, and the state then
		// becomes Exit.
		yield return new WaitForSeconds(0.2f);

		float fs = 0f;
		while(fs < 1f)
		{
			fs += Time.deltaTime;
			float alpha = Mathf.Lerp(1f, 0f, fs);
			this.SetAlpha(alpha);
			yield return null;
		}

		this.SetAlpha(0f);

		this.SetGuestState(GuestState.Exit);
	}

	private IEnumerator DoExitRoutine()
	{
		yield return null;
	}
	
	private IEnumerator DoJumpEventRoutine()
	{
		this.HideTalkBalloon();
		// The event poses force full alpha, so they can interrupt a fade midway and the guest
		// still shows.
		this.SetAlpha(1f);
		this.SetAniState(CookUnitAnimator.AniState.Jump);
		yield break;
	}
	
	private IEnumerator DoGreetingEventRoutine()
	{
		this.HideTalkBalloon();
		this.SetAlpha(1f);
		this.SetAniState(CookUnitAnimator.AniState.Greeting);
		yield break;
	}
}
