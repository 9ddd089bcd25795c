using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class PwpAmmo : MonoBehaviour, IPowerup
{
    [SerializeField]
    private int m_ammunition;
	[SerializeField]
	private Character[] m_ammo;
	[SerializeField]
	private Vector3 m_anchor;
	[SerializeField]
	private GameObject m_animation;
	[SerializeField]
	private AudioClip m_spawnSound;

    private Market.Ticket m_ticket;
    private bool m_using;
    private int m_useN;

    private void Awake()
    {
        m_using = false;
        if (Market.Store.Instance != null)
        {
            m_ticket = Market.Store.Instance.FindTicket("powerup-extra-ammo");
        }
        m_useN = 0;
    }

    public void Destroy()
    {
        Destroy(this.gameObject);
    }

    public void Use()
    {
		if (m_ammo.Length <= 0)
		{
			return;
		}

        m_using = true;

		Character[] existing = FindObjectsOfType<Character>();

		// Without an ammo type already in scene there is nothing to give
		if (System.Array.Find(m_ammo, a => System.Array.Exists(existing, c => c.GetType() == a.GetType())) == null)
		{
			m_using = false;
			return;
		}

		// Gets an ammo of a type which is already in scene
		Character character;
		bool sameType;
		do
		{
			character = m_ammo[Random.Range(0, m_ammo.Length)];
			sameType = false;
			foreach (Character c in existing)
			{
				if (c.GetType() == character.GetType())
				{
					sameType = true;
					break;
				}
			}
		}
		while (!sameType);

        // Generates random position
		Vector3 position = Vector3.zero;

		if (InGame.Instance != null)
		{
        	position = InGame.Instance.lastAmmoPosition();

			// Settings anchor
			Slingshot slingshot = FindObjectOfType<Slingshot>();
			if (slingshot != null)
			{
				Vector3 direction = position - slingshot.transform.position; // Verifica se aparece na esquerda ou direita da catapulta
				position -= m_anchor;

				// Se o ponto de aparição for no centro do eixo X, o projetil nascia abaixo do chão
				// O comportamento foi corrigido posicionando o projetil acima do chão
				if (direction.x == 0)
				{
					position.y += 1.1f; // aproximadamente o tamanho do raio do projetil, entao eh posicionado acima do chão
				}
			}
			else
			{
				position += m_anchor;
			}
		}
		else // When not in game, invoque it on the center of screen
		{
			position = Camera.main.transform.position;
			position.z = 0;
			position += m_anchor;
		}
		
		// Invoque the item on scene
		Character ammo = ((GameObject) Instantiate(character.gameObject, position, character.transform.rotation)).GetComponent<Character>();
        
		if (m_animation != null)
		{
			Instantiate(m_animation, position, m_animation.transform.rotation);
		}

		if (InGame.Instance != null)
		{
			InGame.Instance.addAmmunition(ammo);
		}

        if (Market.Store.Instance != null)
        {
            Market.Store.Instance.Take(m_ticket, 1);
			Market.Store.Instance.Save();
        }

        if (m_spawnSound != null && audio != null)
        {
            audio.clip = m_spawnSound;
            audio.Play();
        }

        m_using = false;
        m_useN++;
    }

    public virtual void Cancel(){}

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
