// Replacement for GoKit (tween library): GoTweenConfig, GoTweenCollectionConfig and the property tweens found by reflection.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class GoTweenConfig {
	public float delay;
	public int iterations = 1;
	public GoEaseType easeType;
	public GoLoopType loopType;
	public GoUpdateType propertyUpdateType;
	internal bool isFrom;
	internal Action<AbstractGoTween> onCompleteHandler;
	internal readonly List<GoTweenProperty> properties = new List<GoTweenProperty>();

	/// <summary>
	/// Setters here return void, whereas GoKit's config methods return the config itself so that
	/// calls can be chained.
	/// </summary>
	public void position(Vector3 end, bool isRelative = false) { add("position", end, isRelative); }
	public void localPosition(Vector3 end, bool isRelative = false) { add("localPosition", end, isRelative); }
	public void rotation(Vector3 endEuler, bool isRelative = false) { add("rotation", endEuler, isRelative); }
	public void localRotation(Vector3 endEuler, bool isRelative = false) { add("localRotation", endEuler, isRelative); }
	public void scale(Vector3 end, bool isRelative = false) { add("localScale", end, isRelative); }
	public void scale(float end, bool isRelative = false) { add("localScale", new Vector3(end, end, end), isRelative); }
	public void colorProp(string name, Color end, bool isRelative = false) { add(name, end, isRelative); }
	public void floatProp(string name, float end, bool isRelative = false) { add(name, end, isRelative); }
	public void setDelay(float seconds) { delay = seconds; }
	public void setEaseType(GoEaseType type) { easeType = type; }
	public void setUpdateType(GoUpdateType type) { propertyUpdateType = type; }
	// The tween runs from the given value to the property's current one.
	public void setIsFrom() { isFrom = true; }
	public void onComplete(Action<AbstractGoTween> onComplete) { onCompleteHandler = onComplete; }

	void add(string name, object end, bool isRelative) {
		properties.Add(new GoTweenProperty(name, GoTweenProperty.components(end), isRelative));
	}
}

public class GoTweenCollectionConfig {
	public int iterations = 1;
	public GoLoopType loopType;
}

// One property of the target, interpolated per component: float, Color, Vector3, or a Quaternion through its euler angles.
class GoTweenProperty {
	readonly string _name;
	readonly float[] _value;
	readonly bool _isRelative;
	PropertyInfo _info;
	float[] _start, _end;

	internal GoTweenProperty(string name, float[] value, bool isRelative) {
		_name = name;
		_value = value;
		_isRelative = isRelative;
	}

	internal GoTweenProperty copy() { return (GoTweenProperty)MemberwiseClone(); }

	internal void prepare(object target, bool isFrom) {
		_info = target.GetType().GetProperty(_name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
		if (_info == null) throw new ArgumentException(target.GetType().Name + " has no property " + _name);
		float[] now = components(_info.GetValue(target, null)), value = (float[])_value.Clone();
		if (_isRelative) for (int i = 0; i < value.Length; i++) value[i] += now[i];
		// An absolute rotation takes the short way: the current angles are moved by whole turns to within 180° of the given ones.
		else if (_info.PropertyType == typeof(Quaternion)) for (int i = 0; i < 3; i++) now[i] = value[i] + Mathf.DeltaAngle(value[i], now[i]);
		_start = isFrom ? value : now;
		_end = isFrom ? now : value;
	}

	internal void set(object target, float x) {
		var v = new float[_start.Length];
		for (int i = 0; i < v.Length; i++) v[i] = _start[i] + (_end[i] - _start[i]) * x;
		Type type = _info.PropertyType;
		object value;
		if (type == typeof(float)) value = v[0];
		else if (type == typeof(Color)) value = new Color(v[0], v[1], v[2], v[3]);
		else if (type == typeof(Quaternion)) value = Quaternion.Euler(new Vector3(v[0], v[1], v[2]));
		else value = new Vector3(v[0], v[1], v[2]);
		_info.SetValue(target, value, null);
	}

	internal static float[] components(object value) {
		if (value is float f) return new[] { f };
		if (value is Color c) return new[] { c.r, c.g, c.b, c.a };
		Vector3 v = value is Quaternion q ? q.eulerAngles : (Vector3)value;
		return new[] { v.x, v.y, v.z };
	}
}
