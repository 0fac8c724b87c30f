/*
 * Builds a certificate image by drawing the player's profile name with a bitmap font onto a copy
 * of a template texture. It saves the result as a PNG in persistent storage and passes that path,
 * with a subject and body, to AndroidEmail.SendEmail. Start must run before GenerateCertificate,
 * because Start sets the output path.
 */
using UnityEngine;
using System.IO;

using JalmeDex;


public class CertificateGenerator : MonoBehaviour {

    public Color tint;
    public Texture2D certificateTemplate;
    private Texture2D certificateTemplateCopy;
    public Texture2D fontMap;
    public TextAsset fontFile;
    private Rect textBounds;

    private string path;

	void Start () 
    {
        path = Application.persistentDataPath + "/SOLNONOR_Certificate.png";	
	}

    public void GenerateCertificate()
    {
        // Text box on the template, in pixels: x 420, y 200, 180 wide and 100 tall.
        textBounds = new Rect(420, 200, 180, 100);

        // Drawing goes into a clone, so the template asset stays unchanged. The clone is destroyed
        // once it has been encoded.
        certificateTemplateCopy = (Texture2D)Instantiate(certificateTemplate);

        FontToTexture.WriteToTexture(certificateTemplateCopy, 
                                     textBounds,
                                     AppMain.GetAppMainInstance().player.GetProfileData().profileName, 
                                     BmFont.FontLoader.Load(fontFile.text),
                                     fontMap,
                                     tint);

        byte[] bytes = certificateTemplateCopy.EncodeToPNG();
        // The path is fixed, so each call overwrites the previous certificate file.
        File.WriteAllBytes(path, bytes);
        Destroy(certificateTemplateCopy);

        AndroidEmail.SendEmail(null, "SOLNONOR Certificate of Ownership", "You have printed your Little Live Pets Certificate. Enjoy!", path);
    }
}
