/*
 * The add-in's start class. The host calls Initialize when it loads the add-in: it installs the
 * Locator for the add-in's own folder, so dependent libraries placed beside it are found, and
 * adds the ribbon tab. The showPallete command, which the ribbon's "Tuberias" button sends, shows
 * a palette set with the Configs and Styles panels, made once and shown again on later calls.
 */
using System.IO;
using System.Reflection;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Windows;

[assembly: ExtensionApplication(typeof(Pipes.PipesApp))]
[assembly: CommandClass(typeof(Pipes.PipesApp))]
namespace Pipes
{
    public class PipesApp : IExtensionApplication
    {
        private static PaletteSet palette;

        public void Initialize()
        {
            new Locator().InstallLocator(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
            RibbonMenu.NewMenu.AddMenu();
        }

        public void Terminate()
        {
        }

        [CommandMethod("showPallete")]
        public void showPallete()
        {
            if (palette == null)
            {
                palette = new PaletteSet("Pelnonix");
                palette.AddVisual("Configs", new Configs());
                palette.AddVisual("Styles", new Styles());
            }
            palette.Visible = true;
        }
    }
}
