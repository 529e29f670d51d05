internal class InternalMarker
{
}
