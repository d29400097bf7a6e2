public class AstarNode
{
	/// <summary>
	/// A constant hash puts every node in one bucket unless a subclass overrides it.
	/// </summary>
	public override int GetHashCode()
	{
		return 0;
	}
}
