// Stand-in for the EZ GUI plug-in, which cannot be had here: panels, buttons, toggle buttons,
// SpriteText, PackedSprite and the position and scale animations, with only the members the game calls.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class UIManager : MonoBehaviour
{
	public static UIManager instance;

	/// <summary>While true, EZ GUI buttons ignore taps.</summary>
	public bool blockInput;

	void Awake()
	{
		instance = this;
	}

	/// <summary>EZ GUI's manager belongs to a scene, so a newly loaded scene starts with input unblocked.</summary>
	void OnLevelWasLoaded()
	{
		blockInput = false;
	}
}

public class UIPanelBase : MonoBehaviour
{
	public void BringIn()
	{
		gameObject.SetActiveRecursively(true);
	}

	public void Dismiss()
	{
		gameObject.SetActiveRecursively(false);
	}
}

public class UIEZPanel : UIPanelBase
{
}

/// <summary>Shows one of its child panels at a time; the first child is the current one at start.</summary>
public class UIPanelManager : MonoBehaviour
{
	public static UIPanelManager instance;

	private UIPanelBase current;

	public UIPanelBase CurrentPanel { get { return current; } }

	void Awake()
	{
		instance = this;
		foreach (Transform child in transform)
			if (current == null) current = child.GetComponent<UIPanelBase>();
	}

	public void BringIn(string panelName)
	{
		Transform child = transform.Find(panelName);
		current.Dismiss();
		current = child.GetComponent<UIPanelBase>();
		current.BringIn();
	}
}

public struct POINTER_INFO
{
	public enum INPUT_EVENT { NO_CHANGE, PRESS, RELEASE, TAP, MOVE, DRAG, RELEASE_OFF }

	public INPUT_EVENT evt;
}

public delegate void EZInputDelegate(ref POINTER_INFO ptr);

public class AutoSpriteControlBase : MonoBehaviour
{
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = "";

	private EZInputDelegate inputDelegate;

	public void SetInputDelegate(EZInputDelegate del)
	{
		inputDelegate = del;
	}

	/// <summary>A tap: the input delegate, then methodToInvoke, public or not. False while input is blocked.</summary>
	internal bool Tap()
	{
		if (UIManager.instance != null && UIManager.instance.blockInput) return false;
		Advance();
		POINTER_INFO ptr = new POINTER_INFO { evt = POINTER_INFO.INPUT_EVENT.TAP };
		if (inputDelegate != null) inputDelegate(ref ptr);
		if (scriptWithMethodToInvoke != null && methodToInvoke != "")
			scriptWithMethodToInvoke.GetType().GetMethod(methodToInvoke, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.Invoke(scriptWithMethodToInvoke, null);
		return true;
	}

	/// <summary>What a control does to itself when tapped, before the delegate and the method run.</summary>
	internal virtual void Advance()
	{
	}
}

public class UIButtonBase : AutoSpriteControlBase
{
	public Camera renderCamera;
}

/// <summary>A tap moves it to its next state before the method runs; state 0 is "On".</summary>
public class UIStateToggleBtn : AutoSpriteControlBase
{
	public string[] states = { "On", "Off" };

	private int state;

	internal string StateName { get { return states[state]; } }

	public void SetState(int s)
	{
		state = s;
	}

	public void SetToggleState(string stateName)
	{
		state = Array.IndexOf(states, stateName);
	}

	internal override void Advance()
	{
		state = (state + 1) % states.Length;
	}
}

public class SpriteText : MonoBehaviour
{
	public string Text { get; set; } = "";
}

public class UVAnimation
{
	internal readonly string name;
	private readonly int position;

	internal UVAnimation(string name, int position)
	{
		this.name = name;
		this.position = position;
	}

	public int GetCurPosition()
	{
		return position;
	}
}

/// <summary>Blank art: it only keeps which animation and frame it shows, and its colour.</summary>
public class PackedSprite : MonoBehaviour
{
	private UVAnimation current;

	public Color Color { get; set; } = Color.white;

	public void PlayAnim(int index)
	{
		current = new UVAnimation(null, 0);
	}

	public void PlayAnim(string animName)
	{
		current = new UVAnimation(animName, 0);
	}

	public void SetFrame(int anim, int frame)
	{
		current = new UVAnimation(null, frame);
	}

	public UVAnimation GetCurAnim()
	{
		return current;
	}
}

/// <summary>Positions objects relative to the screen; the screen here never changes, so nothing moves.</summary>
public class EZScreenPlacement : MonoBehaviour
{
	public void PositionOnScreenRecursively()
	{
	}
}

/// <summary>Moves a value from its start to its end over the duration, once the delay has passed.</summary>
public abstract class EZAnimation
{
	public enum ANIM_MODE { By, To, FromTo }

	public delegate float Interpolator(float time, float start, float delta, float duration);

	public delegate void CompletionDelegate(EZAnimation anim);

	internal GameObject subject;
	private Vector3 start;
	private Vector3 end;
	private bool hasStart;
	private Interpolator interpolator;
	private float duration;
	private float delay;
	private float elapsed;

	public static float linear(float time, float start, float delta, float duration)
	{
		return start + delta * time / duration;
	}

	/// <summary>Overshoots the end and settles on it in shrinking swings.</summary>
	public static float elasticOut(float time, float start, float delta, float duration)
	{
		float t = time / duration;
		if (t >= 1f) return start + delta;
		const float period = 0.3f;
		return start + delta + delta * (float)Math.Pow(2, -10 * t) * Mathf.Sin((t - period / 4f) * 2f * Mathf.PI / period);
	}

	protected abstract Vector3 Value { get; set; }

	protected EZAnimation Run(GameObject sub, Vector3 from, bool fromGiven, Vector3 to, Interpolator interp, float dur, float wait)
	{
		subject = sub;
		start = from;
		hasStart = fromGiven;
		end = to;
		interpolator = interp;
		duration = dur;
		delay = wait;
		EZAnimator.Add(this);
		return this;
	}

	/// <summary>True once finished or once its object is gone.</summary>
	internal bool Step(float deltaTime)
	{
		if (subject == null) return true;
		elapsed += deltaTime;
		if (elapsed < delay) return false;
		if (!hasStart) { start = Value; hasStart = true; }
		float t = Mathf.Min(elapsed - delay, duration);
		Value = new Vector3(interpolator(t, start.x, end.x - start.x, duration), interpolator(t, start.y, end.y - start.y, duration), interpolator(t, start.z, end.z - start.z, duration));
		return t >= duration;
	}
}

public class AnimatePosition : EZAnimation
{
	protected override Vector3 Value
	{
		get { return subject.transform.localPosition; }
		set { subject.transform.localPosition = value; }
	}

	public static AnimatePosition Do(GameObject sub, ANIM_MODE mode, Vector3 start, Vector3 dest, Interpolator interp, float dur, float delay, CompletionDelegate startDel, CompletionDelegate del)
	{
		return (AnimatePosition)new AnimatePosition().Run(sub, start, true, dest, interp, dur, delay);
	}

	public static AnimatePosition Do(GameObject sub, ANIM_MODE mode, Vector3 dest, Interpolator interp, float dur, float delay, CompletionDelegate startDel, CompletionDelegate del)
	{
		return (AnimatePosition)new AnimatePosition().Run(sub, Vector3.zero, false, dest, interp, dur, delay);
	}
}

public class AnimateScale : EZAnimation
{
	protected override Vector3 Value
	{
		get { return subject.transform.localScale; }
		set { subject.transform.localScale = value; }
	}

	public static AnimateScale Do(GameObject sub, ANIM_MODE mode, Vector3 start, Vector3 dest, Interpolator interp, float dur, float delay, CompletionDelegate startDel, CompletionDelegate del)
	{
		return (AnimateScale)new AnimateScale().Run(sub, start, true, dest, interp, dur, delay);
	}
}

/// <summary>Runs the animations every frame from an object of its own that outlives the scenes.</summary>
public class EZAnimator : MonoBehaviour
{
	private static EZAnimator instance;

	private readonly List<EZAnimation> running = new List<EZAnimation>();

	/// <summary>A new animation of an object replaces the one of the same kind that it runs.</summary>
	internal static void Add(EZAnimation anim)
	{
		if (instance == null)
		{
			GameObject go = new GameObject("EZAnimator");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<EZAnimator>();
		}
		instance.running.RemoveAll(a => a.subject == anim.subject && a.GetType() == anim.GetType());
		instance.running.Add(anim);
	}

	void Update()
	{
		running.RemoveAll(a => a.Step(Time.deltaTime));
	}
}
