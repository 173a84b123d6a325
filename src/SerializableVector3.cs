/*
 * Stores a Vector3's x, y and z as XML attributes; a Vector3 converts in implicitly and comes back
 * only by an explicit cast.
 */
using System.Xml.Serialization;
using UnityEngine;

public struct SerializableVector3
{
    [XmlAttribute("x")]
    public float x;

    [XmlAttribute("y")]
    public float y;

    [XmlAttribute("z")]
    public float z;

    public static implicit operator SerializableVector3(Vector3 v)
    {
        return new SerializableVector3 { x = v.x, y = v.y, z = v.z };
    }

    public static explicit operator Vector3(SerializableVector3 v)
    {
        return new Vector3(v.x, v.y, v.z);
    }
}
