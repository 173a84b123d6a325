/*
 * Carries a rotation's four components as XML attributes, converting in from Quaternion implicitly
 * and back only by an explicit cast.
 */
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// The default value (all 0) reads back as the identity rotation.
/// </summary>
public struct SerializableQuaternion
{
    [XmlAttribute("x")]
    public float x;

    [XmlAttribute("y")]
    public float y;

    [XmlAttribute("z")]
    public float z;

    [XmlAttribute("w")]
    public float w;

    public static implicit operator SerializableQuaternion(Quaternion q)
    {
        return new SerializableQuaternion { x = q.x, y = q.y, z = q.z, w = q.w };
    }

    public static explicit operator Quaternion(SerializableQuaternion q)
    {
        // Only an exact all-zero value is replaced; a value such as (0, 0, 0, 0.0001) passes
        // through unchanged.
        return q.x == 0 && q.y == 0 && q.z == 0 && q.w == 0 ? Quaternion.identity : new Quaternion(q.x, q.y, q.z, q.w);
    }
}
