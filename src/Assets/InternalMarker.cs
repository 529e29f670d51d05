/// <summary>
/// An empty internal class with no members, fields or behavior.
/// </summary>
internal class InternalMarker
{
}
