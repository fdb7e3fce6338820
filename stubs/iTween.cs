// Replacement for the iTween tweening library: FadeTo and ScaleTo move a sprite's alpha or an
// object's scale to the target over "time" seconds on the frame loop, then send "oncomplete".
// Written for this project from the calls the scripts make; not iTween's code.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	bool fade;
	float duration;
	float elapsed;
	float fromAlpha;
	float toAlpha;
	Vector3 fromScale;
	Vector3 toScale;
	string oncomplete;

	public static void FadeTo(GameObject target, Hashtable args)
	{
		iTween tween = start(target, args);
		tween.fade = true;
		SpriteRenderer sprite = target.GetComponent<SpriteRenderer>();
		tween.fromAlpha = sprite == null ? 1 : sprite.color.a;
		tween.toAlpha = Convert.ToSingle(args["alpha"]);
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		iTween tween = start(target, args);
		tween.fromScale = target.transform.localScale;
		tween.toScale = (Vector3)args["scale"];
	}

	static iTween start(GameObject target, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.duration = Convert.ToSingle(args["time"]);
		tween.oncomplete = args["oncomplete"] as string;
		return tween;
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		float t = duration <= 0 ? 1 : Math.Min(1, elapsed / duration);
		SpriteRenderer sprite = GetComponent<SpriteRenderer>();
		if (fade && sprite != null) {
			sprite.color.a = fromAlpha + (toAlpha - fromAlpha) * t;
		} else if (!fade) {
			transform.localScale = Vector3.Lerp(fromScale, toScale, t);
		}
		if (t >= 1) {
			Destroy(this);
			if (oncomplete != null) {
				gameObject.SendMessage(oncomplete);
			}
		}
	}
}
