/*
 * Watches its uwasa field every frame. When the field is set, it instantiates the image prefab
 * under the Contents object, hands the uwasa to the UwasaImage on the prefab's Image child, and
 * clears the field so each assignment adds exactly one entry.
 */
using UnityEngine;

public class UwasaAdd : MonoBehaviour
{
    public Uwasa uwasa;
    [SerializeField]
    private GameObject image;

    private GameObject parent;
    // Use this for initialization
    void Start()
    {
        try
        {
            parent = GameObject.FindGameObjectWithTag("Contents").gameObject;
        }
        catch (System.NullReferenceException e)
        {
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (uwasa != null)
        {
            GameObject content = Instantiate(image);
            content.transform.SetParent(parent.transform);
            content.transform.FindChild("Image").GetComponent<UwasaImage>().uwasa = uwasa;
            uwasa = null;
        }


    }
}
