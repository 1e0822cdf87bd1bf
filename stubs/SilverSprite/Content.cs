// Stand-in for SilverSprite's content manager: loads pictures from .png, fonts from the XNA
// .spritefont description (FontName and Size) and sounds from .wav, beside the program.
using System;
using System.Drawing;
using System.IO;
using System.Xml;
using SilverArcade.SilverSprite.Audio;
using SilverArcade.SilverSprite.Graphics;

namespace SilverArcade.SilverSprite.Content {
    public class ContentManager {
        public string RootDirectory { get; set; }

        public T Load<T>(string name) {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, RootDirectory, name);
            if (typeof(T) == typeof(Texture2D))
                return (T)(object)new Texture2D(new Bitmap(path + ".png"));
            if (typeof(T) == typeof(SpriteFont)) {
                XmlDocument description = new XmlDocument();
                description.Load(path + ".spritefont");
                return (T)(object)new SpriteFont(description.SelectSingleNode("//FontName").InnerText,
                    float.Parse(description.SelectSingleNode("//Size").InnerText, System.Globalization.CultureInfo.InvariantCulture));
            }
            if (typeof(T) == typeof(SoundEffect))
                return (T)(object)new SoundEffect(File.ReadAllBytes(path + ".wav"));
            throw new NotSupportedException("No loader for " + typeof(T).Name + ": " + name);
        }
    }
}
