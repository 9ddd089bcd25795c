// Stand-in for the third-party tween library: MoveTo, ScaleTo, FadeTo and Stop, tweening over scaled time.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInQuad, easeOutQuad, easeOutExpo, easeOutSine }

	private Hashtable m_args;
	private int m_kind;
	private float m_delay, m_time, m_elapsed;
	private bool m_started, m_dead;
	private Vector3 m_from, m_to;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable();
		for (int i = 0; i < args.Length; i += 2)
		{
			hash[args[i]] = args[i + 1];
		}
		return hash;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		launch(target, args, 0);
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		launch(target, args, 1);
	}

	public static void FadeTo(GameObject target, Hashtable args)
	{
		launch(target, args, 2);
	}

	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			tween.kill();
		}
	}

	private static void launch(GameObject target, Hashtable args, int kind)
	{
		if (args["name"] != null)
		{
			foreach (iTween other in target.GetComponents<iTween>())
			{
				if (args["name"].Equals(other.m_args["name"]))
				{
					other.kill();
				}
			}
		}
		iTween tween = target.AddComponent<iTween>();
		tween.m_args = args;
		tween.m_kind = kind;
		// delay, time, speed, alpha and x are unboxed straight to float here, so an int or double
		// argument throws, while iTween converts them.
		tween.m_delay = args["delay"] != null ? (float)args["delay"] : 0f;
	}

	private void kill()
	{
		m_dead = true;
		Destroy(this);
	}

	private void Update()
	{
		if (m_dead)
		{
			return;
		}
		m_elapsed += Time.deltaTime;
		if (!m_started)
		{
			if (m_elapsed < m_delay)
			{
				return;
			}
			m_started = true;
			m_elapsed -= m_delay;
			begin();
		}
		float t = m_time > 0f ? Mathf.Min(m_elapsed / m_time, 1f) : 1f;
		apply(m_from + (m_to - m_from) * ease(t));
		if (t >= 1f)
		{
			kill();
			if (m_args["oncomplete"] != null)
			{
				GameObject target = m_args["oncompletetarget"] != null ? (GameObject)m_args["oncompletetarget"] : gameObject;
				target.SendMessage((string)m_args["oncomplete"]);
			}
		}
	}

	private void begin()
	{
		if (m_kind == 0)
		{
			m_from = transform.position;
			m_to = (Vector3)m_args["position"];
		}
		else if (m_kind == 1)
		{
			m_from = transform.localScale;
			m_to = m_args["scale"] != null ? (Vector3)m_args["scale"] : new Vector3((float)m_args["x"], m_from.y, m_from.z);
		}
		else
		{
			SpriteRenderer sprite = GetComponentInChildren<SpriteRenderer>();
			TextMesh text = GetComponentInChildren<TextMesh>();
			m_from = new Vector3(sprite != null ? sprite.color.a : text != null ? text.color.a : 1f, 0f, 0f);
			m_to = new Vector3((float)m_args["alpha"], 0f, 0f);
		}
		m_time = m_args["time"] != null ? (float)m_args["time"]
			: m_args["speed"] != null ? (m_to - m_from).magnitude / (float)m_args["speed"] : 1f;
	}

	private float ease(float t)
	{
		// With no easetype the tween is linear here, while iTween defaults to easeOutExpo.
		switch (m_args["easetype"] != null ? (EaseType)m_args["easetype"] : EaseType.linear)
		{
			case EaseType.easeInQuad: return t * t;
			case EaseType.easeOutQuad: return t * (2f - t);
			case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - (float)System.Math.Pow(2, -10 * t);
			case EaseType.easeOutSine: return Mathf.Sin(t * Mathf.PI / 2f);
			default: return t;
		}
	}

	private void apply(Vector3 value)
	{
		if (m_kind == 0)
		{
			transform.position = value;
		}
		else if (m_kind == 1)
		{
			transform.localScale = value;
		}
		else
		{
			SpriteRenderer sprite = GetComponentInChildren<SpriteRenderer>();
			TextMesh text = GetComponentInChildren<TextMesh>();
			if (sprite != null)
			{
				Color color = sprite.color;
				color.a = value.x;
				sprite.color = color;
			}
			if (text != null)
			{
				Color color = text.color;
				color.a = value.x;
				text.color = color;
			}
		}
	}
}
