/*
 * Runs a bear balloon that periodically walks across the top of the screen to offer a rewarded ad.
 * Init must run first because it looks up the child transform, animator, sprites and audio that
 * every other method uses. CheckTime is meant to be called each frame; it counts time toward a
 * limit that RefreshCheckTime reads from remote config, then Play starts a sound coroutine and a
 * walk coroutine. A click freezes the walk through _isAdsBalloonComplete, leads to a rewarded ad
 * or a direct grant, and ends in a bonus-item popup. Stop cancels both coroutines and resets the
 * timer.
 */
using UnityEngine;
using System.Collections;

public class AdsBalloon : MonoBehaviour
{
	Transform _transform;
	Transform _balloonTr;
	Animator _ani;
	/// <summary>
	/// Both coroutine handles are kept so that Stop can cancel them.
	/// </summary>
	IEnumerator _playBalloonProc;
	IEnumerator _playBgm;

	/// <summary>
	/// Seconds counted since the last reset; compared with _limitTime.
	/// </summary>
	float _fs = 0;
	bool _isBalloonShow = false;
	bool _isWalk = false;
	/// <summary>
	/// True from a click until the popup or ad flow ends; while set, every walk and wait counter
	/// stops advancing and the animator is frozen.
	/// </summary>
	public bool	_isAdsBalloonComplete {get; private set;}

	Vector3 _startPos;
	Vector3 _midPos;
	Vector3 _endPos;

	float _limitTime;
	AudioSource _audioSource;
	AudioClip[] _clips;

	/// <summary>
	/// RenderQue 정렬을 위한 자식 sprite 들
	/// </summary>
	UI2DSprite[] _sprites;
	int _depth;
	public int DepthSprites 
	{ 
		get => _depth; 
		set 
		{
			// Each child sprite shifts by the change in depth, which keeps their order relative to
			// one another. For example, going from 0 to 80 turns a sprite at depth 3 into 83.
			int prevDepth = _depth;
			int childDepth = value - prevDepth;
			_depth = value;
			for(int i = 0; i < _sprites.Length; i++)
			{
				_sprites[i].depth += childDepth;
			}
		}
	}

	public void Init()
	{
		_transform = transform;
		_balloonTr = _transform.Find("Balloon");
		_ani = _balloonTr.GetComponent<Animator>();
		_balloonTr.position = _startPos;
		_isWalk = false;
		_ani.SetBool("Walk", _isWalk);
		_balloonTr.gameObject.SetActive(false);
		_fs = 0;
		// Must come before the DepthSprites assignment below, because the setter loops over
		// _sprites.
		_sprites = _balloonTr.GetComponentsInChildren<UI2DSprite>();
		_audioSource = _transform.GetComponent<AudioSource>();
		DepthSprites = 80;
		_clips = new AudioClip[5];
		for(int i = 0; i < _clips.Length; i++)
		{
			_clips[i] = ResourceHelper.LoadObject($"Sound/EFT/ADS_BEAR{i+1}") as AudioClip;
		}
	}

	public void RefreshCheckTime()
	{
		// The cook store unlock maximum minus one is capped at 2 before it indexes
		// _balloonAppearTime. For example, 5 gives index 2 and 2 gives index 1.
		var MaxID = UnitySingleton<DataManager>.Instance.GetCookStoreUnlockMaxID() - 1;
		MaxID = Mathf.Min(MaxID, 2);	// array범위 벗어남 체크
		_limitTime = UnitySingleton<FirebaseDatabaseManager>.Instance._balloonAppearTime[MaxID];
	}

	public void CheckTime()
	{
		// Nothing is counted while the balloon is out, and Stop zeroes the count, so each interval
		// starts after the previous balloon ends.
		if(_isBalloonShow) return;
		_fs += Time.deltaTime;
		if(_fs >= _limitTime)
		{
			// The timer is reset before Play runs. If Play bails out on one of its guards, a full
			// interval passes before the next try.
			_fs = 0;
			Play(10);
		}
	}

	public void IsSoundPlay(bool value)
	{
	}

	void Play(float time)
	{
		// When no rewarded video is ready, the game is cleared or the tutorial is on,
		// _isBalloonShow stays false and CheckTime keeps counting.
		if(!UnitySingleton<AdsManager>.Instance.GetAdReady()) return;
		if(UnitySingleton<CardManager>.Instance._gameClear) return;
		if(UnitySingleton<CardManager>.Instance._tutorialManager._isTutorialOn) return;

		_isBalloonShow = true;
		_isWalk = true;
		_playBgm = PlayBgmProc();
		_playBalloonProc = PlayBalloon();
		StartCoroutine(_playBgm);
		StartCoroutine(_playBalloonProc);
	}

	IEnumerator PlayBgmProc()
	{
		if(!UnitySingleton<AppManager>.Instance.UserOption.bgm) yield break;
		// Ducks the BGM to 0.2 over 0.5 s while the bear clip plays. It is restored here, or by
		// Stop if the clip is cut short.
		UnitySingleton<SoundManager>.Instance.LerpBgmVolume(0.2f, 0.5f);
		_audioSource.clip = _clips[Random.Range(0, _clips.Length)];
		_audioSource.Play();
		while(_audioSource.isPlaying)
		{
			yield return null;
		}
		UnitySingleton<SoundManager>.Instance.LerpBgmVolume(1, 0.5f);
		_audioSource.Stop();
	}

	public void Stop()
	{
		if(_playBalloonProc != null)
		{
			StopCoroutine(_playBalloonProc);
			_playBalloonProc = null;
		}

		if(_playBgm != null)
		{
			StopCoroutine(_playBgm);
			_playBgm = null;
		}

		// Each step checks its own state, so Stop works whether or not a balloon is showing.
		if(_balloonTr.gameObject.activeSelf)
		{
			_isWalk = false;
			_ani.SetBool("Walk", _isWalk);
			_balloonTr.gameObject.SetActive(false);
		}

		_isBalloonShow = false;
		_fs = 0;

		if(_audioSource.isPlaying) 
		{
			UnitySingleton<SoundManager>.Instance.LerpBgmVolume(1, 0.5f);	
			_audioSource.Stop();			
		}
	}

	IEnumerator PlayBalloon()
	{
		// Positions are recomputed on every run from the top UI anchor, from x = -0.6 to 0.6.
		_startPos = new Vector3(-0.6f, UnitySingleton<CardManager>.Instance.NewUITopPosTransform.position.y + 0.0002f, 0);
		_midPos = new Vector3(0, UnitySingleton<CardManager>.Instance.NewUITopPosTransform.position.y + 0.0002f, 0);
		_endPos = new Vector3(0.6f, UnitySingleton<CardManager>.Instance.NewUITopPosTransform.position.y + 0.0002f, 0);

		float fs = 0;
		// With a stay time of 8: moveTime is 2, delayTime is 4 and speed is 0.2, so each half of
		// the walk (Lerp t from 0 to 1) takes 5 s.
		float moveTime = UnitySingleton<FirebaseDatabaseManager>.Instance._balloonStayTime * 5 / 20;
		float delayTime = UnitySingleton<FirebaseDatabaseManager>.Instance._balloonStayTime * 5f / 10;
		float speed = 1f / moveTime * 0.4f;

		_balloonTr.position = _startPos;
		_balloonTr.gameObject.SetActive(true);
		_ani.SetBool("Walk", _isWalk);

		// start ~ mid
		while(fs < 1)
		{
			// Paused frames still yield, but the counter holds, so the balloon stays where it
			// froze.
			if(!_isAdsBalloonComplete)
			{
				fs += Time.deltaTime * speed;
			}
			_balloonTr.position = Vector3.Lerp(_startPos, _midPos, fs);
			yield return null;
		}
		_balloonTr.position = _midPos;
		_isWalk = false;
		_ani.SetBool("Walk", _isWalk);

		fs = 0;
		while(fs < delayTime)
		{
			if(!_isAdsBalloonComplete)
			{
				fs += Time.deltaTime;
			}
			yield return null;
		}

		// After standing for delayTime, the walk animation restarts 1.5 s before the balloon moves
		// again.
		_isWalk = true;
		_ani.SetBool("Walk", _isWalk);

		fs = 0;
		while(fs < 1.5f)
		{
			if(!_isAdsBalloonComplete)
			{
				fs += Time.deltaTime;
			}
			yield return null;
		}

		// mid ~ end
		fs = 0;
		while(fs < 1)
		{
			if(!_isAdsBalloonComplete)
			{
				fs += Time.deltaTime * speed;
			}
			_balloonTr.position = Vector3.Lerp(_midPos, _endPos, fs);
			yield return null;
		}
		_balloonTr.position = _endPos;
		// Cleared before Stop so that Stop does not call StopCoroutine on this running coroutine.
		_playBalloonProc = null;

		Stop();
	}

	public void OnClickBalloon()
	{
		SetIsAdsBalloonComplete(true);

		// Players without ads-skip confirm and then watch an ad. Players with it get the reward
		// directly and receive the same daily-mission update that AdsManager gives after an ad.
		if(!UnitySingleton<AppManager>.Instance.UserOption.hasAdsSkip)
		{
			UIPopupBase popup = UIPopupBase.Push(UIPopupPrefab.OkCancel);
			popup.popupTween = UIPopupTween.Tween;
			popup.PopupTitle = UnitySingleton<DataManager>.Instance.GetGameText("notice");
			popup.PopupText = UnitySingleton<DataManager>.Instance.GetGameText("adscat");

			popup.onPopupMessage = (_popupBase) =>
			{
				// Message 0 is the confirm path. The balloon is removed before the ad, and
				// AdsComplete receives whether a reward was earned.
				if(_popupBase.popupParam.msg == 0)
				{
					Stop();
					UnitySingleton<AdsManager>.Instance.ShowAds(AdsComplete);
				}
				else if(_popupBase.popupParam.msg == UIPopupMsg.Cancel)
				{
					// On cancel the balloon unpauses and resumes from where it stopped.
					SetIsAdsBalloonComplete(false);
				}

				UIPopupBase.Pop(_popupBase);
			};
		}
		else
		{
			UnitySingleton<AppManager>.Instance.UserDailyMission.UpdateDailyMission2(1,0,0,0,0,0,0,0,0);
			Stop();
			AdsComplete(true);
		}
	}

	void AdsComplete(bool value)
	{
		if(value)
		{
			if(!UnitySingleton<AppManager>.Instance.UserOption.hasAdsSkip)
			{
				// The Adjust event is sent only when an ad was actually watched.
				UnitySingleton<AdjustManager>.Instance.SendEvent(ADJUST_EVENT.ADS_BEAR);
			}

			UIPopupBonusItem popup = (UIPopupBonusItem)UIPopupBase.Push("ui_popup_bonusitem");
			popup.IsKeyBackUsed = false;

			CRecieveItem recieveItem = new CRecieveItem();
			// Random.Range's upper bound is exclusive, so kind is one of the first three ITEM_KIND
			// values. Hint and undo grant 1 or 2, and shuffle grants 1.
			ITEM_KIND kind = (ITEM_KIND)Random.Range(0, 3);
			switch (kind)
			{
				case ITEM_KIND.HINT:
					recieveItem.SetHint(Random.Range(1, 3));
					break;
				case ITEM_KIND.UNDO:
					recieveItem.SetUndo(Random.Range(1, 3));
					break;
				case ITEM_KIND.SHUFFLE:
					recieveItem.SetShuffle(1);
					break;
				default:
					break;
			}

			popup.Init(recieveItem);

			popup.onPopupMessage = (_popupBase) =>
			{
				// Any reply clears the pause flag and restores animator speed; otherwise the next
				// balloon would start frozen.
				SetIsAdsBalloonComplete(false);
				UIPopupBase.Pop(_popupBase);

				if(_popupBase.popupParam.msg == 0)
				{
				}
				else if(_popupBase.popupParam.msg == UIPopupMsg.Custom)
				{
					int original = 0;
					// Only param 1 grants the item. Each granted kind updates AppManager and
					// refreshes and animates its BotUI icon, and the save happens once afterwards.
					switch(_popupBase.popupParam.param)
					{
						case 1:
							if (recieveItem._hint > 0)
							{
								original = UnitySingleton<AppManager>.Instance.UserItem.hint;
								UnitySingleton<AppManager>.Instance.SetHintItem(recieveItem._hint);
								UnitySingleton<BotUI>.Instance.SetHint();
								UnitySingleton<BotUI>.Instance.PlayIconAni(ITEM_KIND.HINT);
							}
							if (recieveItem._undo > 0)
							{
								original = UnitySingleton<AppManager>.Instance.UserItem.undo;
								UnitySingleton<AppManager>.Instance.SetUndoItem(recieveItem._undo);
								UnitySingleton<BotUI>.Instance.SetUndo();
								UnitySingleton<BotUI>.Instance.PlayIconAni(ITEM_KIND.UNDO);
							}
							if (recieveItem._shuffle > 0)
							{
								original = UnitySingleton<AppManager>.Instance.UserItem.shuffle;
								UnitySingleton<AppManager>.Instance.SetShuffleItem(recieveItem._shuffle);
								UnitySingleton<BotUI>.Instance.SetShuffle();
								UnitySingleton<BotUI>.Instance.PlayIconAni(ITEM_KIND.SHUFFLE);
							}
	
							UnitySingleton<AppManager>.Instance.UserInfoSave();
							recieveItem.Init();
							break;
					}
				}
			};
		}
		else
		{
			// A failed or unrewarded ad only unpauses and grants nothing.
			SetIsAdsBalloonComplete(false);
		}
	}

	void SetIsAdsBalloonComplete(bool value)
	{
		_isAdsBalloonComplete = value;
		if(value)
		{
			// The walk animation freezes to match the frozen movement counters.
			_ani.speed = 0;
		}
		else
		{
			_ani.speed = 1;
		}
	}
}	
