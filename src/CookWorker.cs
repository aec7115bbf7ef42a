/*
 * Runs an endless idle loop for a staff character that paces along x between EnterPosition and
 * ExitPosition. SetState stops the current coroutine, starts the one for the new state and raises
 * onStateChangeEvent. The Wait, Move and Greeting routines end in OnStateComplete, which picks the
 * next state. Wait and Greeting always lead to Move at a new random speed, while Move leads to
 * Greeting or Wait with equal odds. Event states, None and Exit have no follow-up, so they last
 * until SetState is called from outside.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CookWorker : MonoBehaviour
{
	public enum WorkerState
	{
		None,

		Wait,

		Move,

		Greeting,

		EventJump,

		EventGreeting,

		Exit,
	}
	
	private const float DefaultMoveSpeed = 0.1f;
	public CookUnitAnimator unitAnimator;
	public Transform transCache { get; private set; }
	public Transform unitCenter { get; private set; }
	[SerializeField]
	private Vector3 enterPosition;
	public Vector3 EnterPosition { get { return this.enterPosition; } set { this.enterPosition = value; } }
	[SerializeField]
	private Vector3 exitPosition;
	public Vector3 ExitPosition { get { return this.exitPosition; } set { this.exitPosition = value; } }
	public bool DirectionRight
	{
		get { return this.unitAnimator.DirectionRight; }
		set { this.unitAnimator.DirectionRight = value; }
	}
	
	[SerializeField]
	private float moveSpeed = 1f;
	private float MoveSpeed { get { return this.moveSpeed; } set { this.moveSpeed = value; } }
	private float MoveSpeedFinal { get { return DefaultMoveSpeed * this.moveSpeed; } }
	[SerializeField]
	private WorkerState workState;
	public WorkerState state
	{
		get { return this.workState; }
		private set
		{
			if (this.workState != value)
			{
				this.prevState = this.workState;
				this.workState = value;
			}
		}
	}
	public Action<CookWorker> onStateChangeEvent;
	public int OrderDepth
	{
		get { return this.unitAnimator.DepthOrder; }
		set { this.unitAnimator.DepthOrder = value; }
	}
	public WorkerState prevState { get; private set; }
	
	private void Awake()
	{
		this.transCache = this.transform;
		this.unitCenter = this.transCache.Find("center");
		this.unitAnimator = this.unitCenter.GetComponentInChildren<CookUnitAnimator>();
		if( this.unitAnimator == null )
			this.unitAnimator = this.unitCenter.gameObject.AddComponent<CookUnitAnimator>();

		this.state = WorkerState.None;
	}
	
	/// <summary>
	/// States without a routine (None, Exit) set Idle here; routine states set their own animation.
	/// </summary>
	public void SetState(WorkerState _state)
	{
		if(this.state == _state)
			return;
		
		this.state = _state;
		if(this.stateRoutine != null)
			StopCoroutine(this.stateRoutine);
		
		if( this.state == WorkerState.Wait )
		{
			this.stateRoutine = StartCoroutine( this.DoWaitRoutine() );
		}
		else if( this.state == WorkerState.Move )
		{
			this.stateRoutine = StartCoroutine( this.DoMoveRoutine() );
		}
		else if( this.state == WorkerState.Greeting )
		{
			this.stateRoutine = StartCoroutine( this.DoGreetingRoutine() );
		}
		else if( this.state == WorkerState.EventJump )
		{
			this.stateRoutine = StartCoroutine( this.DoEventJumpRoutine() );
		}
		else if( this.state == WorkerState.EventGreeting )
		{
			this.stateRoutine = StartCoroutine( this.DoEventGreetingRoutine() );
		}
		else
		{
			this.stateRoutine = null;
			this.unitAnimator.SetAniState(CookUnitAnimator.AniState.Idle);
		}
		
		if(this.onStateChangeEvent != null)
			this.onStateChangeEvent(this);
	}
		
	/// <summary>
	/// Integer Range(3, 10) yields 3 to 9, so MoveSpeed becomes 0.3 to 0.9 and the walk covers 0.03
	/// to 0.09 units per second. Unlike SetSpeed in CookGuest, this does not change animation
	/// playback speed.
	/// </summary>
	private void OnStateComplete()
	{
		if(this.state == WorkerState.Wait)
		{
			this.MoveSpeed = UnityEngine.Random.Range(3, 10) * DefaultMoveSpeed;
			this.SetState(WorkerState.Move);
		}
		else if(this.state == WorkerState.Move)
		{
			// Range(0, 2) returns 0 or 1, giving even odds.
			if(UnityEngine.Random.Range(0, 2) == 0)
				this.SetState(WorkerState.Greeting);
			else
				this.SetState(WorkerState.Wait);
		}
		else if(this.state == WorkerState.Greeting)
		{
			this.MoveSpeed = UnityEngine.Random.Range(3, 10) * DefaultMoveSpeed;
			this.SetState(WorkerState.Move);
		}
	}
	
	private Coroutine stateRoutine;
	private IEnumerator DoWaitRoutine()
	{
		this.unitAnimator.SetAniState(CookUnitAnimator.AniState.Idle);
		yield return new WaitForSeconds( UnityEngine.Random.Range(3.5f, 5f) );
		this.OnStateComplete();
	}
	
	/// <summary>
	/// Walks for a random 2.5 to 5 seconds or until an end of the range is reached, whichever comes
	/// first, and moves at least one frame. At an end it snaps to that x and turns around, so the
	/// next walk heads back.
	/// </summary>
	private IEnumerator DoMoveRoutine()
	{
		this.unitAnimator.SetAniState(CookUnitAnimator.AniState.Walk);
		
		float fs = 0f;
		float rand_time = UnityEngine.Random.Range(2.5f, 5f);
		bool is_move = true;
		do
		{
			Vector3 pos = this.transCache.position;
			if(this.DirectionRight)
			{
				pos.x += Time.deltaTime * this.MoveSpeedFinal;
				if(this.ExitPosition.x <= pos.x)
				{
					is_move = false;
					pos.x = this.ExitPosition.x;
					this.DirectionRight = !this.DirectionRight;
				}
			}
			else
			{
				pos.x -= Time.deltaTime * this.MoveSpeedFinal;
				if(this.EnterPosition.x >= pos.x)
				{
					is_move = false;
					pos.x = this.EnterPosition.x;
					this.DirectionRight = !this.DirectionRight;
				}
			}
			this.transCache.position = pos;
			
			fs += Time.deltaTime;
			if(rand_time < fs)
				is_move = false;
			yield return null;
		} while(is_move);

		this.OnStateComplete();
	}

	/// <summary>
	/// Fires the one-shot greeting trigger and also sets the separate State parameter back to Idle,
	/// then stays 3.5 to 5 seconds before moving on.
	/// </summary>
	private IEnumerator DoGreetingRoutine()
	{
		this.unitAnimator.SetAniState(CookUnitAnimator.AniState.GreetingEvent);
		this.unitAnimator.SetAniState(CookUnitAnimator.AniState.Idle);
		yield return new WaitForSeconds(UnityEngine.Random.Range(3.5f, 5f));
		this.OnStateComplete();
	}

	/// <summary>
	/// Event routines set the animation and finish at once; the worker keeps that animation until
	/// another state is set.
	/// </summary>
	private IEnumerator DoEventJumpRoutine()
	{
		this.unitAnimator.SetAniState(CookUnitAnimator.AniState.Jump);
		yield break;
	}
	
	private IEnumerator DoEventGreetingRoutine()
	{
		this.unitAnimator.SetAniState(CookUnitAnimator.AniState.Greeting);
		yield break;
	}
}
