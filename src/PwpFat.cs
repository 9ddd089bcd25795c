/*
 * A power-up that makes characters heavier and larger for a while and then restores them. Use()
 * affects every GameObject tagged Character and Use(Character) only the given one. Both multiply
 * rigidbody mass, tween the scale up over 2 s, take one store item and play a sound. End divides
 * mass and scale back, clears the list, plays the restore sound and counts the use, after which
 * IsDepleted is true.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class PwpFat : MonoBehaviour, IPowerup
{
    // Value is actually multiplied by actual mass, creating a variance between characters
    [SerializeField]
    private float m_massMultiplier;
    [SerializeField]
    private float m_scaleMultiplier;
    [SerializeField, Range(0f, 12f)]
    private float m_duration;
    [SerializeField]
    private AudioClip m_fatSound;
    [SerializeField]
    private AudioClip m_restoreSound;

    private Market.Ticket m_ticket;
    /// <summary>
    /// Holds the affected objects so End can undo exactly those; it is null when nothing is
    /// pending.
    /// </summary>
    private GameObject[] m_characters;
    private bool m_using;
    private int m_useN;

    private void Awake()
    {
        m_using = false;
        m_characters = null;
        if (Market.Store.Instance != null)
        {
            m_ticket = Market.Store.Instance.FindTicket("powerup-fat-ammo");
        }
        m_useN = 0;
    }

    public void Destroy()
    {
        Destroy(this.gameObject);
    }

    public void Use()
    {
        m_using = true;

        m_characters = GameObject.FindGameObjectsWithTag("Character");
        foreach (GameObject character in m_characters)
        {
            // Objects without a Rigidbody2D stay in the list but are neither weighted nor scaled,
            // and End skips them too.
            if (character.rigidbody2D != null)
            {
                // Mass 2 with a multiplier of 1.5 becomes 3, and End divides it back to 2; both
                // multipliers must be nonzero because End divides by them.
                character.rigidbody2D.mass *= m_massMultiplier;
                iTween.ScaleTo(character, iTween.Hash(
                    "scale", character.transform.localScale * m_scaleMultiplier,
                    "time", 2f,
                    "easetype", iTween.EaseType.easeOutExpo
                    ));
            }
        }

        if (Market.Store.Instance != null)
        {
            Market.Store.Instance.Take(m_ticket, 1);
			Market.Store.Instance.Save();
        }

        if (m_fatSound != null && audio != null)
        {
            audio.clip = m_fatSound;
            audio.Play();
        }

        // End is scheduled even for a duration of 0, unlike in Use(Character).
        Invoke("End", m_duration);
    }

    public void Use(Character character)
    {
        m_using = true;
        m_characters = new GameObject[] { character.gameObject };

        if (character.rigidbody2D != null)
        {
            character.rigidbody2D.mass *= m_massMultiplier;
            iTween.ScaleTo(character.gameObject, iTween.Hash(
                "scale", character.transform.localScale * m_scaleMultiplier,
                "time", 2f,
                "easetype", iTween.EaseType.easeOutExpo
                ));
        }

        if (Market.Store.Instance != null)
        {
            Market.Store.Instance.Take(m_ticket, 1);
			Market.Store.Instance.Save();
        }

        if (m_fatSound != null && audio != null)
        {
            audio.clip = m_fatSound;
            audio.Play();
        }

        // With a duration of 0 no End is scheduled, so the effect stays until Cancel calls End.
        if (m_duration > 0)
        {
            Invoke("End", m_duration);
        }
    }

    private void End()
    {
        if (m_characters != null)
        {
            foreach (GameObject character in m_characters)
            {
                // Characters destroyed in the meantime compare equal to null and are skipped.
                if (character != null && character.rigidbody2D != null)
                {
                    character.rigidbody2D.mass /= m_massMultiplier;
                    iTween.ScaleTo(character, iTween.Hash(
                        "scale", character.transform.localScale / m_scaleMultiplier,
                        "time", 2f,
                        "easetype", iTween.EaseType.easeOutExpo
                        ));
                }
            }
        }

        m_characters = null;

        if (m_restoreSound != null && audio != null)
        {
            audio.clip = m_restoreSound;
            audio.Play();
        }

        m_using = false;
        m_useN++;
    }

    public virtual void Cancel()
    {
        // End runs only while the effect is active, so mass and scale are not divided twice.
        if (m_using)
        {
            End();
        }
    }

    public bool IsDepleted()
    {
        return (WasUsed() && !IsBeingUsed()) ? true : false;
    }

    public bool IsUsable()
    {
        if (Market.Store.Instance != null)
        {
            return (!IsDepleted()) ? Market.Store.Instance.IsEquipped(m_ticket) : false;
        }

        return !IsDepleted();
    }

    public bool IsBeingUsed()
    {
        return m_using;
    }

    public bool WasUsed()
    {
        return (m_useN > 0) ? true : false;
    }
}
