/// <summary>
/// Fetches the three powerup tickets from Store.Instance by fixed id; each returns null if its id
/// is not in the catalogue.
/// </summary>
public static class StoreHelper
{
	public static Market.Ticket getExtraCatTicket()
	{
		return Market.Store.Instance.FindTicket("powerup-extra-ammo");
	}

	public static Market.Ticket getFatsTicket()
	{
		return Market.Store.Instance.FindTicket("powerup-fat-ammo");
	}

	public static Market.Ticket getAirstrikeTicket()
	{
		return Market.Store.Instance.FindTicket("powerup-air-attack");
	}
}
