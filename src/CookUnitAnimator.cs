/*
 * Wraps the Animator and UI2DSprite children of a unit body, so callers set animation state,
 * playback speed, facing, alpha and draw depth through one component.
 */
using UnityEngine;

public class CookUnitAnimator : MonoBehaviour
{
	public enum AniState
	{
		Idle,
		Walk,
		Jump,
		Greeting,
		GreetingEvent,
	}
	
	[HideInInspector]
	public Transform transCache;
	[HideInInspector]
	public Transform transAnimator;
	public Animator animator;
	[HideInInspector]
	public UI2DSprite[] spriteList;
	
	private int depthOrder;
	public int DepthOrder
	{
		get { return this.depthOrder; }
		// Adds only the change to each sprite, which keeps their relative depths. Going from 0 to
		// 350 adds 350 to each sprite; going from 350 to 250 then subtracts 100.
		set
		{
			if( this.depthOrder == value) return;

			int depth = value - this.depthOrder;
			this.depthOrder = value;
			for( int i = 0; i < this.spriteList.Length; ++i )
			{
				UI2DSprite sp = this.spriteList[i];
				sp.depth += depth;
			}
		}
	}
	
	public float Speed
	{
		get { return this.animator.speed; }
		set { this.animator.speed = value; }
	}
	
	[SerializeField]
	private bool directionRight;
	public bool DirectionRight
	{
		get { return this.directionRight; }
		set
		{
			this.directionRight = value;
			// Facing left is a 180° turn about Y of the animator transform, which mirrors the
			// sprites.
			this.transAnimator.rotation = this.directionRight ? Quaternion.identity : Quaternion.Euler(0f, 180f, 0f);
		}
	}
	
	/// <summary>
	/// Falls back to a child Animator when none is assigned, and forces facing right at start.
	/// </summary>
	private void Awake()
	{
		this.transCache = this.transform;
		if( this.animator == null )
			this.animator = this.transCache.GetComponentInChildren<Animator>();
		this.transAnimator = this.animator.transform;
		this.spriteList = this.GetComponentsInChildren<UI2DSprite>();
		
		this.DirectionRight = true;
	}
	
	/// <summary>
	/// GreetingEvent fires a trigger; the other states set the integer State parameter to 0–3.
	/// </summary>
	public void SetAniState(AniState state)
	{
		if(state == AniState.GreetingEvent)
			this.animator.SetTrigger("GreetingEvent");
		else
			this.animator.SetInteger("State", (int)state );
	}
	
	public void SetSpriteAlpha(float alpha)
	{
		for(int i=0; i<this.spriteList.Length; ++i)
			this.spriteList[i].alpha = alpha;
	}
}
