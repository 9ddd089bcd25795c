/*
 * Keeps one scene-wide instance that spawns power-up prefabs on request, starts them and tracks
 * them until they are spent. Fat, Airstrike and Ammo each instantiate a prefab, look up its
 * component, register it in m_powerups and call Use when IsUsable allows. LateUpdate then destroys
 * each registered power-up once it is neither in use nor usable.
 */
using UnityEngine;
using System.Collections.Generic;

public class Powerup : MonoBehaviour
{
	// Attributes
    [SerializeField]
    private PwpFat m_fatPRFB;
    [SerializeField]
    private PwpAirstrike m_airstrikePRFB;
    [SerializeField]
    private PwpAmmo m_ammoPRFB;

    private List<IPowerup> m_powerups;
    private List<IPowerup> m_trash;
	// ------

	// Properties
    private static Powerup g_instance = null;

    public static Powerup Instance
    {
        get
        {
            return g_instance;
        }
    }
	// ----------

	// Unity events
    private void Awake()
    {
        // A second instance destroys its GameObject and skips Initialize, so its lists stay null.
        if (g_instance == null)
        {
            g_instance = this;
            Initialize();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void OnDestroy()
    {
        if (this == g_instance)
        {
            g_instance = null;
        }
    }
	// ------------
	
	// Init
    private void Initialize()
    {
		m_powerups = new List<IPowerup>();
		m_trash = new List<IPowerup>();
    }
	// ----

    private void LateUpdate()
    {
        // The null checks cover a duplicate whose Destroy is deferred to the end of the frame, so
        // this LateUpdate can still run on it.
        if (m_powerups != null)
        {
			foreach (IPowerup pwp in m_powerups)
			{
				if (!pwp.IsBeingUsed() && !pwp.IsUsable())
				{
					// Collected first and removed in a second pass, because removing from
					// m_powerups inside its own foreach would throw.
					m_trash.Add(pwp);
				}
			}
        }

		if (m_trash != null && m_trash.Count > 0)
		{
			foreach (IPowerup pwp in m_trash)
			{
				m_powerups.Remove(pwp);
				pwp.Destroy();
			}
			m_trash.Clear();
		}
    }
	
	// Powerup calling
    public PwpFat Fat(Character character)
    {
        GameObject gobj = (GameObject) Instantiate(m_fatPRFB.gameObject);
        PwpFat powerup = null;

        // Takes the first MonoBehaviour of the expected type; the clone's Awake has already run
        // during Instantiate, so its ticket is looked up before IsUsable is asked.
        MonoBehaviour[] scripts = gobj.GetComponents<MonoBehaviour>();
		foreach (MonoBehaviour script in scripts)
		{
			if (script is PwpFat)
			{
				powerup = (PwpFat) script;
				break;
			}
		}

        // Check if contains the proper script
        // and check if is usable
        if (powerup != null)
        {
			// Registered even when unusable: it is then neither used nor usable, so the next
			// LateUpdate destroys it while the caller gets null.
			m_powerups.Add(powerup);
            if (powerup.IsUsable())
            {
                // The fat power-up is applied to this one character only.
                powerup.Use(character);
            }
            else
            {
                powerup = null;
            }
        }
        else if (gobj != null) // Destroy if nothing works
        {
            Destroy(gobj);
        }

        return powerup;
    }

    public PwpAirstrike Airstrike()
    {
        GameObject gobj = (GameObject)Instantiate(m_airstrikePRFB.gameObject);
        PwpAirstrike powerup = null;

        MonoBehaviour[] scripts = gobj.GetComponents<MonoBehaviour>();
		foreach (MonoBehaviour script in scripts)
		{
			if (script is PwpAirstrike)
			{
				powerup = (PwpAirstrike) script;
				break;
			}
		}

        // Check if contains the proper script
        // and check if is usable
		if (powerup != null)
        {
			m_powerups.Add(powerup);
            if (powerup.IsUsable())
            {
                // For the airstrike this only arms it; rounds fire later, when PwpAirstrike.Update
                // sees an ended touch.
                powerup.Use();
            }
            else
            {
                powerup = null;
            }
        }
        else if (gobj != null) // Destroy if nothing works
        {
            Destroy(gobj);
        }

        return powerup;
    }

    public PwpAmmo Ammo()
    {
        GameObject gobj = (GameObject)Instantiate(m_ammoPRFB.gameObject);
        PwpAmmo powerup = null;

        MonoBehaviour[] scripts = gobj.GetComponents<MonoBehaviour>();
		foreach (MonoBehaviour script in scripts)
		{
			if (script is PwpAmmo)
			{
				powerup = (PwpAmmo) script;
				break;
			}
		}

        // Check if contains the proper script
        // and check if is usable
		if (powerup != null)
        {
			m_powerups.Add(powerup);
            if (powerup.IsUsable())
            {
                powerup.Use();
            }
            else
            {
                powerup = null;
            }
        }
        else if (gobj != null) // Destroy if nothing works
        {
            Destroy(gobj);
        }

        return powerup;
    }
	// -----------------
}
