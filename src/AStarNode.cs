/// <summary>
/// Read-only grid row, column and weight that an A* search can read from a node.
/// </summary>
public interface AStarNode
{
    int aRow { get; }
    int aCol { get; }
    int aWeight { get; }
}
