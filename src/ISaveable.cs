/// <summary>
/// Something kept in the player's saved inventory under its item id.
/// </summary>
public interface ISaveable
{
	string getItemID();
}
