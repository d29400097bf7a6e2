public class AstarNode
{
	/// <summary>
	/// A constant hash puts every node in one bucket unless a subclass overrides it.
	/// </summary>
	public override int GetHashCode()
	{
		return 0;
	}

	/// <summary>
	/// Nodes compare by their own Equals, so a subclass's tolerance applies to the search.
	/// </summary>
	public static bool operator ==(AstarNode lhs, AstarNode rhs)
	{
		return Equals(lhs, rhs);
	}

	public static bool operator !=(AstarNode lhs, AstarNode rhs)
	{
		return !Equals(lhs, rhs);
	}
}
