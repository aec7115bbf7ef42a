/*
 * Plays a particle effect at the pointer whenever the left mouse button goes down, as long as the
 * first UICamera accepts mouse input. Effects are pooled as children of this object: an inactive
 * one is reused, a new one is instantiated while fewer than five exist, and otherwise that touch
 * gets no effect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UITouchEffect : MonoBehaviour {

	public const int EFFECT_COUNT_MAX = 5;

	GameObject effect_prefab;

	List<Transform> touchEffectList = new List<Transform>();

	float lastTime;
	float deltaTime;

	void Start () {
		if (effect_prefab == null) {
			effect_prefab = ResourceHelper.LoadAssetPrefab ("Prefab/ObjectPool/CardEffect");
		}
	}

	void Update () {
		deltaTime = Time.realtimeSinceStartup - lastTime;

		if (Input.GetMouseButtonDown (0)) {
			if (UICamera.list.size > 0) {
				UICamera cam = UICamera.list [0];
				if (cam.useMouse) {
					Transform particle = GetReadyEffect ();
					if (particle != null) {
						var position = cam.cachedCamera.ScreenToWorldPoint (Input.mousePosition);
						particle.position = position;
						StartCoroutine (PlayEffect (particle));
					}
				}
			}
		}

		lastTime = Time.realtimeSinceStartup;
	}

	Transform GetReadyEffect () {
		Transform effect = null;
		for (int i = 0; i < touchEffectList.Count; i++) {
			if (touchEffectList [i].gameObject.activeSelf == false) {
				effect = touchEffectList [i];
				break;
			}
		}

		if (effect == null && touchEffectList.Count < EFFECT_COUNT_MAX) {
			var go = NGUITools.AddChild (gameObject, effect_prefab);
			effect = go.transform;
			touchEffectList.Add (effect);
		}

		return effect;
	}

	IEnumerator PlayEffect (Transform trans) {
		trans.gameObject.SetActive (true);
		ParticleSystem particle = trans.GetComponentInChildren<ParticleSystem> ();
		// Simulates by hand with unscaled time, so the effect advances even when Time.timeScale is
		// zero, then deactivates the object at the end to return it to the pool.
		while (particle.time < particle.main.duration) {
			particle.Simulate (Time.unscaledDeltaTime, true, false);
			yield return null;
		}
		trans.gameObject.SetActive (false);
	}
}
