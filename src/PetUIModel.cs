/*
 * Builds an off-screen preview of one shop item. Create clones the given model and, when the
 * camera prefab loads, a camera that renders into its own RenderTexture; both go under the tame
 * panel's NpcParent. Show puts that texture on a RawImage and activates the camera and model, and
 * Hide deactivates them. Create must run first, because Show and Hide use the fields it sets.
 */
using UnityEngine;
using UnityEngine.UI;

public class PetUIModel
{
    public RenderTexture Texture;
    public ShopTemplate Template;
    public Camera PetCamera;
    public GameObject PetGameObject;

    public void Show(RawImage image)
    {
        image.texture = Texture;
        PetCamera.gameObject.SetActive(true);
        PetGameObject.gameObject.SetActive(true);
    }

    public void Hide()
    {
        PetCamera.gameObject.SetActive(false);
        PetGameObject.gameObject.SetActive(false);
    }

    public void Create(ShopTemplate template, GameObject gameObject, int offset)
    {
        Template = template;
        // 256×256 pixels with a 16-bit depth buffer; Create() allocates the texture on the GPU
        // right away.
        Texture = new RenderTexture(256, 256, 16, RenderTextureFormat.Default);
        Texture.Create();
        PetGameObject = GameObject.Instantiate(gameObject);
        PetGameObject.transform.SetParent(SceneOption.instance.panelPet.panelPetTame.NpcParent);
        // Previews sit 10 units apart on z. Offset 2 puts the model at z 20 and its camera at z
        // 17.
        PetGameObject.transform.localPosition = new Vector3(0, 0, offset * 10);
        PetGameObject.name = template.name + "Model";
        GameObject prefab = Resources.Load("prefab/NPC_UI/CameraUI") as GameObject;
        if (prefab != null)
        {
            PetCamera = GameObject.Instantiate(prefab).GetComponent<Camera>();
            PetCamera.targetTexture = Texture;
            PetCamera.transform.SetParent(SceneOption.instance.panelPet.panelPetTame.NpcParent);
            PetCamera.transform.localPosition = new Vector3(0.2f, 1f, offset * 10 - 3);
            PetCamera.name = template.name + "Camera";
            // This template gets a higher camera, at y 1.8 instead of 1.
            if (template.name == "dino_pteranodon")
            {
                PetCamera.transform.localPosition = new Vector3(0.2f, 1.8f, offset * 10 - 3);
            }
        }
    }
}
