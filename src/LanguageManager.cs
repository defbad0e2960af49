/*
 * Finds every active TranslatedText in the scene at Start. LoadXML reads langs.xml through an
 * XmlSerializer for object, from a path relative to the working directory.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.IO;

public class LanguageManager : MonoBehaviour
{
    private TranslatedText[] texts;

	// Start is called before the first frame update
	void Start()
    {
        texts = FindObjectsOfType<TranslatedText>();
    }

    void Awake()
    {
    }

    void LoadXML()
    {
        XmlSerializer serializer = new XmlSerializer(typeof(object));

        using (StreamReader reader = new StreamReader("Assets/Resources/langs.xml"))
        {
            object loadedText = serializer.Deserialize(reader);
            reader.Close();
        }
    }

    public void SetLanguage()
    {
    }
}
