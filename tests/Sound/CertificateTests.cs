/*
 * Checks that printing a certificate draws the profile name on a copy of the template, saves it as
 * a PNG and mails it, and checks the strings the Android bridge records for its calls. Print seeds
 * a kitten profile, builds the app root with no music and loads profile 0. It then builds the
 * print button with a red tint, clicks it, reads the generator's private template copy through
 * reflection, and asserts that the saved file holds exactly that copy's PNG encoding. Inked lists
 * the non-white columns of one row, and the pixel tests use it to place each glyph. The bridge
 * tests compare EngineHost.AndroidCalls with the expected call strings in order.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using JalmeDex;
using UnityEngine;
using Xunit;
using static Tests.SoundScenes;

namespace Tests
{
    public class CertificateTests : EngineTest
    {
        /// <summary>
        /// The tint given to the generator; the solid glyph columns must equal it exactly.
        /// </summary>
        static readonly Color Red = new Color(1f, 0f, 0f, 1f);

        /// <summary>The app root with the named profile loaded, and the print button pressed; the page it encoded.</summary>
        Texture2D Print(string name, Texture2D template)
        {
            PetCareScene.SaveProfile(name, PetType.KITTEN);
            BuildAppRoot(new BGMClip[0]);
            AppMain.GetAppMainInstance().LoadProfileNumber(0);
            var button = BuildCertificateButton(template, Red);
            EngineHost.Step();
            Assert.True(EngineHost.Click(button));
            // The copy the name was drawn on; the saved file holds its PNG encoding.
            var printed = (Texture2D)typeof(CertificateGenerator).GetField("certificateTemplateCopy", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(button.GetComponent<CertificateGenerator>());
            // The file name is fixed, and the mail test expects this same path as its attachment.
            Assert.Equal(printed.EncodeToPNG(), File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "SOLNONOR_Certificate.png")));
            return printed;
        }

        /// <summary>The columns of the row that differ from the white page.</summary>
        static int[] Inked(Texture2D page, int row)
        {
            // Compares exact colours, so a half-blended edge pixel also counts as inked.
            return Enumerable.Range(0, page.width).Where(x => page.GetPixel(x, row) != Color.white).ToArray();
        }

        [Fact]
        public void PrintingDrawsTheNameCentredOnACopyOfTheTemplateSavesItAndMailsIt()
        {
            Texture2D template = Template();

            Texture2D printed = Print("Ann", template);

            // Three glyphs, 8 + 8 + 7 = 23 pixels wide and 12 high, centred in the 180 x 100 bounds at (420, 200):
            // from x = 420 + (180 - 23) / 2 = 498 and y = 200 + (100 - 12) / 2 = 244. Each glyph is a blended edge
            // column, then five tinted ones; its clear column leaves the page.
            Assert.Equal(new[] { 498, 499, 500, 501, 502, 503, 506, 507, 508, 509, 510, 511, 514, 515, 516, 517, 518, 519 }, Inked(printed, 250));
            // Rows 244 and 255 are the first and last of the 12-pixel glyph height.
            Assert.Equal(Red, printed.GetPixel(499, 244));
            Assert.Equal(Red, printed.GetPixel(499, 255));
            // The half-covered edge column blends red over white at alpha 0.5, which leaves green
            // and blue at half, stored as 127 in a byte.
            Assert.Equal(new Color(1f, 127 / 255f, 127 / 255f, 1f), printed.GetPixel(506, 250));
            // Rows 243 and 256 sit just outside the glyphs and stay white.
            Assert.Empty(Inked(printed, 243));
            Assert.Empty(Inked(printed, 256));
            // The original template stays white, so the name was drawn only on the copy.
            Assert.Empty(Inked(template, 250));

            // The mail is the last Android call made during printing.
            EngineHost.AndroidCall mail = EngineHost.AndroidCalls.Last();
            Assert.Equal("sendMail", mail.Method);
            Assert.Equal("com.unity3d.player.UnityPlayer.currentActivity", mail.Args[0].ToString());
            Assert.Equal(5, mail.Args.Length);
            // The recipient argument is null; the body, argument 3, is not checked.
            Assert.Null(mail.Args[1]);
            Assert.Equal("SOLNONOR Certificate of Ownership", mail.Args[2]);
            Assert.Equal(Path.Combine(Application.persistentDataPath, "SOLNONOR_Certificate.png"), mail.Args[4]);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void ASpaceAdvancesWithoutDrawing()
        {
            // 8 + 4 + 7 = 19 wide: from x = 420 + (180 - 19) / 2 = 500, the second glyph 12 further on.
            Texture2D printed = Print("A A", Template());

            // The second glyph starts 12 columns later (8 for "A" plus 4 for the space): it covers
            // columns 512 to 517, after 500 to 505.
            Assert.Equal(new[] { 500, 501, 502, 503, 504, 505, 512, 513, 514, 515, 516, 517 }, Inked(printed, 250));
        }

        [Fact]
        public void TheBridgeSharesAndMailsThroughTheCurrentActivity()
        {
            AndroidEmail.ShareText("My pet", "Look at my pet!");
            AndroidEmail.SendEmail("ann@example.com", "Hi", "Body", "/sdcard/pet.png");

            // Each bridge call first reads the current activity and then passes it as the first
            // argument to the static method.
            Assert.Equal(new[]
            {
                "GetStatic com.unity3d.player.UnityPlayer.currentActivity",
                "CallStatic com.taktylstudios.emailattachment.MainActivity.shareText(com.unity3d.player.UnityPlayer.currentActivity, \"My pet\", \"Look at my pet!\")",
                "GetStatic com.unity3d.player.UnityPlayer.currentActivity",
                "CallStatic com.taktylstudios.emailattachment.MainActivity.sendMail(com.unity3d.player.UnityPlayer.currentActivity, \"ann@example.com\", \"Hi\", \"Body\", \"/sdcard/pet.png\")",
            }, EngineHost.AndroidCalls.Select(c => c.ToString()));
        }

        [Fact]
        public void TheReturnCallsAnswerWhatThePhoneGives()
        {
            EngineHost.SetAndroidResult("ReturnString", "from the class");
            EngineHost.SetAndroidResult("ReturnInt", 7);
            EngineHost.SetAndroidResult("ReturnInstanceString", "from an object");
            EngineHost.SetAndroidResult("ReturnInstanceInt", 9);

            Assert.Equal("from the class", AndroidEmail.ReturnString());
            Assert.Equal(7, AndroidEmail.ReturnInt());
            Assert.Equal("from an object", AndroidEmail.ReturnInstanceString());
            Assert.Equal(9, AndroidEmail.ReturnInstanceInt());
            // Static return calls go straight to Bridge, while each instance call first constructs
            // its own Bridge object.
            Assert.Equal(new[]
            {
                "CallStatic com.taktylstudios.emailattachment.Bridge.ReturnString()",
                "CallStatic com.taktylstudios.emailattachment.Bridge.ReturnInt()",
                "new com.taktylstudios.emailattachment.Bridge.<init>()",
                "Call com.taktylstudios.emailattachment.Bridge.ReturnInstanceString()",
                "new com.taktylstudios.emailattachment.Bridge.<init>()",
                "Call com.taktylstudios.emailattachment.Bridge.ReturnInstanceInt()",
            }, EngineHost.AndroidCalls.Select(c => c.ToString()));
        }
    }
}
