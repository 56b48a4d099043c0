/*
 * The common base of the models of things placed on the map (MapObjectModel and its kinds).
 */
public class ObjectModelBase
{
}
