// Stand-in for NGUI, the UI toolkit, which cannot be had here: the widgets, the grid, the tween and
// the property binding that the game's scripts use, plain. A tap reaches a button as NGUI sends it:
// OnPress(true), OnPress(false), then OnClick.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public float alpha = 1f;
	public int depth;
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UI2DSprite : UIWidget { }

public class UIProgressBar : MonoBehaviour
{
	public float value;
}

/// <summary>value is the colour the player picked.</summary>
public class UIColorPicker : MonoBehaviour
{
	public Color value = Color.white;
}

/// <summary>onClick holds what a tap calls, wired as in the inspector.</summary>
public class UIButton : MonoBehaviour
{
	public List<Action> onClick = new List<Action>();

	void OnClick()
	{
		foreach (Action action in onClick.ToArray()) action();
	}
}

/// <summary>Lays its children out in a row.</summary>
public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;

	public void AddChild(Transform child) { child.parent = transform; }

	public void Reposition()
	{
		for (int i = 0; i < transform.childCount; i++)
			transform.GetChild(i).localPosition = new Vector3(i * cellWidth, 0, 0);
	}
}

/// <summary>Moves its object's localPosition from `from` to `to` over duration, on unscaled time.</summary>
public class TweenPosition : MonoBehaviour
{
	public Vector3 from, to;
	public float duration = 1f;
	float factor;

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition tween = go.GetComponent<TweenPosition>() ?? go.AddComponent<TweenPosition>();
		tween.from = go.transform.localPosition;
		tween.to = pos;
		tween.duration = duration;
		tween.factor = 0;
		tween.enabled = true;
		return tween;
	}

	public void PlayForward() { enabled = true; }

	public void ResetToBeginning()
	{
		factor = 0;
		transform.localPosition = from;
	}

	void Update()
	{
		factor = Mathf.Clamp01(factor + Time.unscaledDeltaTime / duration);
		transform.localPosition = Vector3.Lerp(from, to, factor);
		if (factor >= 1f) enabled = false;
	}
}

/// <summary>A field or property of an object, found by name.</summary>
public class PropertyReference
{
	object target;
	string member;

	public PropertyReference(object target, string member)
	{
		this.target = target;
		this.member = member;
	}

	const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	public object Get()
	{
		FieldInfo field = target.GetType().GetField(member, Flags);
		return field != null ? field.GetValue(target) : target.GetType().GetProperty(member, Flags).GetValue(target);
	}

	/// <summary>Converts the value to the member's type; a number becomes whole-number text.</summary>
	public void Set(object value)
	{
		FieldInfo field = target.GetType().GetField(member, Flags);
		PropertyInfo property = field == null ? target.GetType().GetProperty(member, Flags) : null;
		Type type = field != null ? field.FieldType : property.PropertyType;
		if (type == typeof(string))
			value = value is float || value is double ? Math.Round(Convert.ToDouble(value)).ToString() : Convert.ToString(value);
		else
			value = Convert.ChangeType(value, type);
		if (field != null) field.SetValue(target, value);
		else property.SetValue(target, value);
	}
}

/// <summary>Copies its source to its target every frame.</summary>
public class PropertyBinding : MonoBehaviour
{
	public PropertyReference source;
	public PropertyReference target;

	void Update()
	{
		if (source != null && target != null) target.Set(source.Get());
	}
}

public static class NGUITools
{
	/// <summary>Both ends can come out.</summary>
	public static int RandomRange(int min, int max) { return UnityEngine.Random.Range(min, max + 1); }
}
