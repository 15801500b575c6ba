// The first argument MyTrigger reports; no file names any of its members.
public enum CollisionType
{
}
