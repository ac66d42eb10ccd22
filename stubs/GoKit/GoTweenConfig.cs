// Stand-in for GoKit's GoTweenConfig: the fluent list of properties to tween and the tween's settings.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Each property reads its start value from the target when the tween starts, so a config can be
/// reused for many tweens. End values are absolute, or added to the start when isRelative.
/// Transform properties use the target's Transform (the target itself or its component's);
/// colorProp/floatProp set a public property or field of that name on the target.
/// </summary>
public class GoTweenConfig
{
	internal readonly List<Func<object, Action<float>>> properties = new List<Func<object, Action<float>>>();
	internal float delay;
	internal int iterations = 1;
	internal bool pingPong;
	internal GoEaseType easeType = GoEaseType.Linear;
	internal Action<AbstractGoTween> onCompleteHandler;
	internal Action<AbstractGoTween> onInitHandler;
	internal Action<AbstractGoTween> onUpdateHandler;

	public GoTweenConfig position(Vector3 endValue, bool isRelative = false)
	{
		return add(target =>
		{
			var tr = transformOf(target);
			Vector3 from = tr.position;
			Vector3 to = isRelative ? from + endValue : endValue;
			return t => tr.position = from + (to - from) * t;
		});
	}

	public GoTweenConfig localPosition(Vector3 endValue, bool isRelative = false)
	{
		return add(target =>
		{
			var tr = transformOf(target);
			Vector3 from = tr.localPosition;
			Vector3 to = isRelative ? from + endValue : endValue;
			return t => tr.localPosition = from + (to - from) * t;
		});
	}

	public GoTweenConfig anchoredPosition(Vector2 endValue, bool isRelative = false)
	{
		return add(target =>
		{
			var rt = rectTransformOf(target);
			Vector2 from = rt.anchoredPosition;
			Vector2 to = isRelative ? from + endValue : endValue;
			return t => rt.anchoredPosition = from + (to - from) * t;
		});
	}

	public GoTweenConfig sizeDelta(Vector2 endValue, bool isRelative = false)
	{
		return add(target =>
		{
			var rt = rectTransformOf(target);
			Vector2 from = rt.sizeDelta;
			Vector2 to = isRelative ? from + endValue : endValue;
			return t => rt.sizeDelta = from + (to - from) * t;
		});
	}

	public GoTweenConfig scale(Vector3 endValue, bool isRelative = false)
	{
		return add(target =>
		{
			var tr = transformOf(target);
			Vector3 from = tr.localScale;
			Vector3 to = isRelative ? from + endValue : endValue;
			return t => tr.localScale = from + (to - from) * t;
		});
	}

	public GoTweenConfig scale(float endValue, bool isRelative = false)
	{
		return scale(new Vector3(endValue, endValue, endValue), isRelative);
	}

	public GoTweenConfig rotation(Quaternion endValue, bool isRelative = false)
	{
		return add(target =>
		{
			var tr = transformOf(target);
			Quaternion from = tr.rotation;
			Quaternion to = isRelative ? from * endValue : endValue;
			return t => tr.rotation = slerp(from, to, t);
		});
	}

	public GoTweenConfig localRotation(Quaternion endValue, bool isRelative = false)
	{
		return add(target =>
		{
			var tr = transformOf(target);
			Quaternion from = tr.localRotation;
			Quaternion to = isRelative ? from * endValue : endValue;
			return t => tr.localRotation = slerp(from, to, t);
		});
	}

	/// <summary>Tweens the Euler angles, so turns over 180 degrees go the way given.</summary>
	public GoTweenConfig localRotation(Vector3 endValue, bool isRelative = false)
	{
		return add(target =>
		{
			var tr = transformOf(target);
			Vector3 from = tr.localRotation.eulerAngles;
			Vector3 to = isRelative ? from + endValue : endValue;
			return t => tr.localRotation = Quaternion.Euler(from + (to - from) * t);
		});
	}

	/// <summary>
	/// lookAtType and lookTarget are ignored, so the target only moves along the path and never
	/// turns. GoKit's path property can turn it toward the next node or toward the look target.
	/// </summary>
	public GoTweenConfig positionPath(GoSpline path, bool isRelative = false, GoLookAtType lookAtType = GoLookAtType.None, Transform lookTarget = null)
	{
		return add(target =>
		{
			var tr = transformOf(target);
			Vector3 offset = isRelative ? tr.position : Vector3.zero;
			return t => tr.position = offset + path.getPoint(t);
		});
	}

	public GoTweenConfig colorProp(string propertyName, Color endValue, bool isRelative = false)
	{
		return add(target =>
		{
			var member = GoMember.Find(target, propertyName);
			Color from = (Color)member.Get();
			Color to = isRelative ? new Color(from.r + endValue.r, from.g + endValue.g, from.b + endValue.b, from.a + endValue.a) : endValue;
			return t => member.Set(new Color(
				from.r + (to.r - from.r) * t,
				from.g + (to.g - from.g) * t,
				from.b + (to.b - from.b) * t,
				from.a + (to.a - from.a) * t));
		});
	}

	public GoTweenConfig floatProp(string propertyName, float endValue, bool isRelative = false)
	{
		return add(target =>
		{
			var member = GoMember.Find(target, propertyName);
			float from = Convert.ToSingle(member.Get());
			float to = isRelative ? from + endValue : endValue;
			return t => member.Set(from + (to - from) * t);
		});
	}

	/// <summary>Tweens a float of a Material (the target) by its shader property name.</summary>
	public GoTweenConfig materialFloat(float endValue, string propertyName, bool isRelative = false)
	{
		return add(target =>
		{
			var material = (Material)target;
			float from = material.GetFloat(propertyName);
			float to = isRelative ? from + endValue : endValue;
			return t => material.SetFloat(propertyName, from + (to - from) * t);
		});
	}

	public GoTweenConfig setDelay(float seconds)
	{
		delay = seconds;
		return this;
	}

	public GoTweenConfig setEaseType(GoEaseType easeType)
	{
		this.easeType = easeType;
		return this;
	}

	/// <summary>-1 loops forever. Each pass restarts from the beginning.</summary>
	public GoTweenConfig setIterations(int iterations)
	{
		this.iterations = iterations;
		pingPong = false;
		return this;
	}

	/// <summary>
	/// The loopType argument is ignored and ping-pong is always turned on. GoKit keeps the given
	/// GoLoopType, so there a RestartFromBeginning loop plays forward on every pass.
	/// </summary>
	public GoTweenConfig setIterations(int iterations, GoLoopType loopType)
	{
		this.iterations = iterations;
		pingPong = true;
		return this;
	}

	/// <summary>Called once when the tween starts running (after its delay), before its first values.</summary>
	public GoTweenConfig onInit(Action<AbstractGoTween> onInit)
	{
		onInitHandler = onInit;
		return this;
	}

	/// <summary>Called on every update after the values are set.</summary>
	public GoTweenConfig onUpdate(Action<AbstractGoTween> onUpdate)
	{
		onUpdateHandler = onUpdate;
		return this;
	}

	public GoTweenConfig onComplete(Action<AbstractGoTween> onComplete)
	{
		onCompleteHandler = onComplete;
		return this;
	}

	GoTweenConfig add(Func<object, Action<float>> property)
	{
		properties.Add(property);
		return this;
	}

	static Transform transformOf(object target)
	{
		var tr = target as Transform;
		if (tr != null)
		{
			return tr;
		}
		var component = target as Component;
		if (component != null)
		{
			return component.transform;
		}
		var go = target as GameObject;
		if (go != null)
		{
			return go.transform;
		}
		throw new ArgumentException("GoKit: tween target " + target + " has no Transform");
	}

	static RectTransform rectTransformOf(object target)
	{
		var rt = transformOf(target) as RectTransform;
		if (rt == null)
		{
			throw new ArgumentException("GoKit: tween target " + target + " has no RectTransform");
		}
		return rt;
	}

	/// <summary>Spherical interpolation along the shorter arc; t outside 0..1 overshoots.</summary>
	static Quaternion slerp(Quaternion a, Quaternion b, float t)
	{
		float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
		if (dot < 0f)
		{
			b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
			dot = -dot;
		}
		float wa = 1f - t;
		float wb = t;
		if (dot < 0.9995f)
		{
			double theta = Math.Acos(dot);
			double sin = Math.Sin(theta);
			wa = (float)(Math.Sin((1 - t) * theta) / sin);
			wb = (float)(Math.Sin(t * theta) / sin);
		}
		var q = new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
		float len = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
		return len > 0f ? new Quaternion(q.x / len, q.y / len, q.z / len, q.w / len) : b;
	}
}

/// <summary>A public property or field of the target found by name (colorProp, floatProp).</summary>
internal sealed class GoMember
{
	readonly object target;
	readonly PropertyInfo property;
	readonly FieldInfo field;

	GoMember(object target, PropertyInfo property, FieldInfo field)
	{
		this.target = target;
		this.property = property;
		this.field = field;
	}

	public static GoMember Find(object target, string name)
	{
		const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
		for (var type = target.GetType(); type != null; type = type.BaseType)
		{
			var property = type.GetProperty(name, flags);
			if (property != null && property.CanRead && property.CanWrite)
			{
				return new GoMember(target, property, null);
			}
			var field = type.GetField(name, flags);
			if (field != null)
			{
				return new GoMember(target, null, field);
			}
		}
		throw new ArgumentException("GoKit: " + target.GetType().Name + " has no public property or field '" + name + "'");
	}

	public object Get()
	{
		return property != null ? property.GetValue(target) : field.GetValue(target);
	}

	public void Set(object value)
	{
		var type = property != null ? property.PropertyType : field.FieldType;
		if (value is float && type != typeof(float))
		{
			value = Convert.ChangeType(value, type);
		}
		if (property != null)
		{
			property.SetValue(target, value);
		}
		else
		{
			field.SetValue(target, value);
		}
	}
}
