/*
 * Shows the settings panel for the pressure pipe layout and keeps each field in step with the
 * stored user settings. The constructor fills the surface and catalog lists and the three numeric
 * boxes from the settings while the inInitialize flag is up, so the change events raised by that
 * filling do not write back over stored values. Once construction ends, each edit or selection is
 * written straight to the settings and saved at once. All numeric boxes filter typed text through
 * one shared validation handler.
 */
using System.Text.RegularExpressions;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using System.Windows.Controls;
using System.Windows;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Pipes
{
    public partial class Configs : UserControl
    {
        /// <summary>
        /// Set only while the constructor fills the controls; the change handlers check it so that
        /// filling does not overwrite stored settings, unless a setting is still empty.
        /// </summary>
        private bool inInitialize = false;

        public Configs()
        {
            this.InitializeComponent();
            // Raised after InitializeComponent because the controls must exist first, and lowered
            // only after all five fields are filled.
            this.inInitialize = true;
            this.InitSurfaces();
            this.InitCatalog();
            this.InitCover();
            this.InitArcia();
            this.InitMaxSlope();
            this.inInitialize = false;
        }

        private void NumberValidationTextBox(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            // Checks the text the box would hold with the typed text in place of the selection:
            // typing "2", "." and "5" gives "2.5", while "-", "a" or a second "." is rejected.
            Regex regex = new Regex("^[0-9]*(?:\\.[0-9]*)?$");
            TextBox box = (TextBox)sender;
            // Setting Handled to true cancels the input, so a rejected character never reaches the
            // box.
            e.Handled = !regex.IsMatch(box.Text.Remove(box.SelectionStart, box.SelectionLength).Insert(box.SelectionStart, e.Text));
        }

        public void InitSurfaces()
        {
            this.surface.Items.Clear();
            int num = 0;
            int selectedIndex = 0;
            foreach (MyClass.ComboBoxItems item in StylesOpt.getSurfaces())
            {
                // When no surface is stored yet, the first listed surface becomes the default and
                // is saved; after that the setting is not empty, so later items do not replace it.
                if (Properties.Settings.Default.surfaceRef == "")
                {
                    Properties.Settings.Default.surfaceRef = item.Name;
                    Properties.Settings.Default.Save();
                }
                this.surface.Items.Add(item.Name);
                if (item.Name == Properties.Settings.Default.surfaceRef)
                    selectedIndex = num;
                ++num;
            }
            // Stays at index 0 when the stored name is not in the list; for surfaces A and B with
            // B stored, the index is 1.
            this.surface.SelectedIndex = selectedIndex;
        }

        /// <summary>
        /// Follows the same steps as InitSurfaces, for the parts catalog setting.
        /// </summary>
        public void InitCatalog()
        {
            this.catalog.Items.Clear();
            int num = 0;
            int selectedIndex = 0;
            foreach (MyClass.ComboBoxItems item in StylesOpt.GetCatalog())
            {
                if (Properties.Settings.Default.catalog == "")
                {
                    Properties.Settings.Default.catalog = item.Name;
                    Properties.Settings.Default.Save();
                }
                this.catalog.Items.Add(item.Name);
                if (item.Name == Properties.Settings.Default.catalog)
                    selectedIndex = num;
                ++num;
            }
            this.catalog.SelectedIndex = selectedIndex;
        }

        public void InitCover()
        {
            this.cover.Text = Properties.Settings.Default.cover.ToString();
        }

        public void InitArcia()
        {
            this.arcia.Text = Properties.Settings.Default.arcia.ToString();
        }

        public void InitMaxSlope()
        {
            this.maxSlope.Text = Properties.Settings.Default.maxSlope.ToString();
        }

        private void surface_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // During construction, setting SelectedIndex raises this event; the stored value is
            // kept unless it is still empty. A cleared box, with nothing selected, saves nothing.
            if (this.surface.SelectedValue == null || this.inInitialize && Properties.Settings.Default.surfaceRef != "")
                return;
            Properties.Settings.Default.surfaceRef = this.surface.SelectedValue.ToString();
            Properties.Settings.Default.Save();
        }

        private void catalog_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.catalog.SelectedValue == null || this.inInitialize && Properties.Settings.Default.catalog != "")
                return;
            Properties.Settings.Default.catalog = this.catalog.SelectedValue.ToString();
            Properties.Settings.Default.Save();
        }

        private void cover_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (this.inInitialize && Properties.Settings.Default.cover != "")
                return;
            Properties.Settings.Default.cover = this.cover.Text;
            Properties.Settings.Default.Save();
        }

        private void arcia_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (this.inInitialize && Properties.Settings.Default.arcia != "")
                return;
            Properties.Settings.Default.arcia = this.arcia.Text;
            Properties.Settings.Default.Save();
        }

        private void maxSlope_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            if (this.inInitialize && Properties.Settings.Default.maxSlope != "")
                return;
            Properties.Settings.Default.maxSlope = this.maxSlope.Text;
            Properties.Settings.Default.Save();
        }
    }
}
