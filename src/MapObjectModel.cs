/*
 * A map object tied to a passage, with metadata and a horror point value.
 */
using UnityEngine;

public class MapObjectModel : ObjectModelBase
{
    public MapObjectTypeInfo metaInfo;
    public PassageObjectModel passage;

    public int horrorPoint;

}
