/*
 * Per-scene settings read from a scene_template element: whether pets and building are allowed,
 * whether weather runs, and any nested additional scenes.
 */
using System.Xml.Serialization;

[XmlType("scene_template")]
public class SceneTemplate
{
    [XmlAttribute("name")]
    public string name = string.Empty;
   
    [XmlAttribute("use_pet")]
    public bool usePet = true;

    [XmlAttribute("can_build")]
    public bool canBuild = true;

    [XmlAttribute("use_weather")]
    public bool useWeather = false;

    [XmlElement("additional_scene")]
    public AdditionalScene[] additional_scene = new AdditionalScene[0];
}
