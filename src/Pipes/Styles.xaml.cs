/*
 * Fills each combo box of the panel with names from StylesOpt, selects the name saved in the user
 * settings, and writes a new choice back to the settings when the user changes a selection. The
 * constructor runs every Init method while inInitialize is true. Setting SelectedIndex inside an
 * Init method raises that box's SelectionChanged handler, and the flag keeps the handler from
 * overwriting the saved value with the one just restored. Each box owns exactly one setting, and
 * the three layer boxes all take their lists from StylesOpt.LayersList().
 */
using static Pipes.MyClass;
using System.Windows;
using System.Windows.Controls;

namespace Pipes
{
    /// <summary>
    /// Logika interakcji dla klasy Styles.xaml
    /// </summary>
    public partial class Styles : UserControl
    {
        /// <summary>
        /// True only while the constructor is filling the boxes, so the SelectionChanged handlers
        /// can tell a restore from a user pick. The public Init methods do not set it, so calling
        /// one after construction lets its handler save the value the method restores.
        /// </summary>
        bool inInitialize = false;

        /// <summary>
        /// Builds the controls, then fills all eleven boxes under the inInitialize guard.
        /// InitializeComponent has to run first because the Init methods use the boxes it creates.
        /// </summary>
        public Styles()
        {
            InitializeComponent();
            inInitialize = true;

            InitAlignLabels();
            InitAlignStyles();
            InitAlignLayer();

            InitProfileSurfaceLabels();
            InitProfileSurfaceStyles();
            InitProfileSurfaceLayer();

            InitProfileViewBands();
            InitProfileViewStyles();

            InitProfileRasanteLabels();
            InitProfileRasanteStyles();
            InitProfileRasanteLayer();

            // From here on every selection change counts as the user's and is saved.
            inInitialize = false;
        }

        #region Init alignment methods

        /// <summary>
        /// Rebuilds the alignment label list and selects the saved name. For example, with names A,
        /// B and C and B saved, the index is 1. With nothing saved, A is stored and index 0 is
        /// selected. A saved name that is not in the list also gives index 0.
        /// </summary>
        public void InitAlignLabels()
        {
            // Cleared first so a second call does not append another copy of the list.
            alignLabels.Items.Clear();
            // i counts the items as they are added, and n keeps the index to select, which stays 0
            // when no name matches.
            int i = 0, n = 0;
            foreach (ComboBoxItems x in StylesOpt.AlignLabels())
            {
                // With nothing saved, the first name becomes the default and is written at once.
                // After that the test is false, so only the first item is ever stored here.
                if (Properties.Settings.Default.alignLabel == "")
                {
                    Properties.Settings.Default.alignLabel = x.Name;
                    Properties.Settings.Default.Save();
                }

                alignLabels.Items.Add(x.Name);
                // If a name occurs more than once, the last match wins because n is overwritten.
                if (x.Name == Properties.Settings.Default.alignLabel) n = i;
                i++;
            }
            // Raises alignLabels_SelectionChanged. In the constructor that handler leaves a
            // non-empty setting alone, so an unmatched saved name stays stored while the first
            // item is shown.
            alignLabels.SelectedIndex = n;
        }

        /// <summary>
        /// Same pattern as InitAlignLabels, here for the alignment style setting and the names from
        /// StylesOpt.AlignStyles().
        /// </summary>
        public void InitAlignStyles()
        {
            alignStyle.Items.Clear();
            int i = 0, n = 0;
            foreach (ComboBoxItems x in StylesOpt.AlignStyles())
            {
                if (Properties.Settings.Default.alignStyle == "")
                {
                    Properties.Settings.Default.alignStyle = x.Name;
                    Properties.Settings.Default.Save();
                }

                alignStyle.Items.Add(x.Name);
                if (x.Name == Properties.Settings.Default.alignStyle) n = i;
                i++;
            }
            alignStyle.SelectedIndex = n;
        }

        /// <summary>
        /// Same pattern for the alignment layer, filled from StylesOpt.LayersList(), the list the
        /// two profile layer boxes also use.
        /// </summary>
        public void InitAlignLayer()
        {
            alignLayers.Items.Clear();
            int i = 0,
            n = 0;
            foreach (ComboBoxItems x in StylesOpt.LayersList())
            {
                if (Properties.Settings.Default.alignLayer == "")
                {
                    Properties.Settings.Default.alignLayer = x.Name;
                    Properties.Settings.Default.Save();
                }

                alignLayers.Items.Add(x.Name);
                if (x.Name == Properties.Settings.Default.alignLayer) n = i;
                i++;
            }
            alignLayers.SelectedIndex = n;
        }

        #endregion Init alignment methods

        #region Init profile surface methods

        /// <summary>
        /// Same pattern for the surface profile label, using StylesOpt.ProfileLabels(). The design
        /// profile label box reads the same list but keeps its own setting.
        /// </summary>
        public void InitProfileSurfaceLabels()
        {
            profileSurfaceLabels.Items.Clear();
            int i = 0,
            n = 0;
            foreach (ComboBoxItems x in StylesOpt.ProfileLabels())
            {
                if (Properties.Settings.Default.profileSurfaceLabel == "")
                {
                    Properties.Settings.Default.profileSurfaceLabel = x.Name;
                    Properties.Settings.Default.Save();
                }

                profileSurfaceLabels.Items.Add(x.Name);
                if (x.Name == Properties.Settings.Default.profileSurfaceLabel) n = i;
                i++;
            }
            profileSurfaceLabels.SelectedIndex = n;
        }

        /// <summary>
        /// Same pattern for the surface profile style. It shares StylesOpt.ProfileStyles() with the
        /// design profile style box, but each box keeps a separate saved default.
        /// </summary>
        public void InitProfileSurfaceStyles()
        {
            profileSurfaceStyle.Items.Clear();
            int i = 0,
            n = 0;
            foreach (ComboBoxItems x in StylesOpt.ProfileStyles())
            {
                if (Properties.Settings.Default.profileSurfaceStyle == "")
                {
                    Properties.Settings.Default.profileSurfaceStyle = x.Name;
                    Properties.Settings.Default.Save();
                }

                profileSurfaceStyle.Items.Add(x.Name);
                if (x.Name == Properties.Settings.Default.profileSurfaceStyle) n = i;
                i++;
            }
            profileSurfaceStyle.SelectedIndex = n;
        }

        /// <summary>
        /// Same pattern for the surface profile layer. Its saved value is separate from the
        /// alignment and design profile layers even though all three lists come from one source.
        /// </summary>
        public void InitProfileSurfaceLayer()
        {
            profileSurfaceLayers.Items.Clear();
            int i = 0,
            n = 0;
            foreach (ComboBoxItems x in StylesOpt.LayersList())
            {
                if (Properties.Settings.Default.profileSurfaceLayer == "")
                {
                    Properties.Settings.Default.profileSurfaceLayer = x.Name;
                    Properties.Settings.Default.Save();
                }

                profileSurfaceLayers.Items.Add(x.Name);
                if (x.Name == Properties.Settings.Default.profileSurfaceLayer) n = i;
                i++;
            }
            profileSurfaceLayers.SelectedIndex = n;
        }

        #endregion Init profile surface methods

        #region Init profile rasante methods

        /// <summary>
        /// Same pattern for the design profile label, stored in profileRasanteLabel.
        /// </summary>
        public void InitProfileRasanteLabels()
        {
            profileRasanteLabels.Items.Clear();
            int i = 0,
            n = 0;
            foreach (ComboBoxItems x in StylesOpt.ProfileLabels())
            {
                if (Properties.Settings.Default.profileRasanteLabel == "")
                {
                    Properties.Settings.Default.profileRasanteLabel = x.Name;
                    Properties.Settings.Default.Save();
                }

                profileRasanteLabels.Items.Add(x.Name);
                if (x.Name == Properties.Settings.Default.profileRasanteLabel) n = i;
                i++;
            }
            profileRasanteLabels.SelectedIndex = n;
        }

        /// <summary>
        /// Same pattern for the design profile style, stored in profileRasanteStyle.
        /// </summary>
        public void InitProfileRasanteStyles()
        {
            profileRasanteStyle.Items.Clear();
            int i = 0,
            n = 0;
            foreach (ComboBoxItems x in StylesOpt.ProfileStyles())
            {
                if (Properties.Settings.Default.profileRasanteStyle == "")
                {
                    Properties.Settings.Default.profileRasanteStyle = x.Name;
                    Properties.Settings.Default.Save();
                }

                profileRasanteStyle.Items.Add(x.Name);
                if (x.Name == Properties.Settings.Default.profileRasanteStyle) n = i;
                i++;
            }
            profileRasanteStyle.SelectedIndex = n;
        }

        /// <summary>
        /// Same pattern for the design profile layer, stored in profileRasanteLayer.
        /// </summary>
        public void InitProfileRasanteLayer()
        {
            profileRasanteLayers.Items.Clear();
            int i = 0,
            n = 0;
            foreach (ComboBoxItems x in StylesOpt.LayersList())
            {
                if (Properties.Settings.Default.profileRasanteLayer == "")
                {
                    Properties.Settings.Default.profileRasanteLayer = x.Name;
                    Properties.Settings.Default.Save();
                }

                profileRasanteLayers.Items.Add(x.Name);
                if (x.Name == Properties.Settings.Default.profileRasanteLayer) n = i;
                i++;
            }
            profileRasanteLayers.SelectedIndex = n;
        }

        #endregion Init profile rasante methods

        #region Init profile view methods

        /// <summary>
        /// Same pattern for the profile view style, using StylesOpt.ProfileViewStyles().
        /// </summary>
        public void InitProfileViewStyles()
        {
            profileViewStyle.Items.Clear();
            int i = 0,
                n = 0;
            foreach (ComboBoxItems x in StylesOpt.ProfileViewStyles())
            {
                if (Properties.Settings.Default.profileViewStyle == "")
                {
                    Properties.Settings.Default.profileViewStyle = x.Name;
                    Properties.Settings.Default.Save();
                }

                profileViewStyle.Items.Add(x.Name);
                if (x.Name == Properties.Settings.Default.profileViewStyle) n = i;
                i++;
            }
            profileViewStyle.SelectedIndex = n;
        }

        /// <summary>
        /// Same pattern for the profile view bands, using StylesOpt.ProfileViewBandsStyles(). The
        /// constructor calls it before InitProfileViewStyles.
        /// </summary>
        public void InitProfileViewBands()
        {
            profileViewBand.Items.Clear();
            int i = 0,
                n = 0;
            foreach (ComboBoxItems x in StylesOpt.ProfileViewBandsStyles())
            {
                if (Properties.Settings.Default.profileViewBand == "")
                {
                    Properties.Settings.Default.profileViewBand = x.Name;
                    Properties.Settings.Default.Save();
                }

                profileViewBand.Items.Add(x.Name);
                if (x.Name == Properties.Settings.Default.profileViewBand) n = i;
                i++;
            }
            profileViewBand.SelectedIndex = n;
        }

        #endregion Init profile view methods

        /// <summary>
        /// Saves the picked label name as the new default. During the constructor it writes only
        /// when the setting is still empty, so restoring a saved choice does not trigger an extra
        /// Save. SelectedValue is the name string itself, because the box holds plain names and no
        /// SelectedValuePath is set. A box left with no selection, as when an Init method clears
        /// it, saves nothing.
        /// </summary>
        private void alignLabels_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (alignLabels.SelectedValue != null && (inInitialize == false || Properties.Settings.Default.alignLabel == ""))
            {
                Properties.Settings.Default.alignLabel = alignLabels.SelectedValue.ToString();
                Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// Same rule as alignLabels_SelectionChanged, applied to the alignment style setting.
        /// </summary>
        private void alignStyle_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (alignStyle.SelectedValue != null && (inInitialize == false || Properties.Settings.Default.alignStyle == ""))
            {
                Properties.Settings.Default.alignStyle = alignStyle.SelectedValue.ToString();
                Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// Same rule, applied to the alignment layer setting.
        /// </summary>
        private void alignLayers_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (alignLayers.SelectedValue != null && (inInitialize == false || Properties.Settings.Default.alignLayer == ""))
            {
                Properties.Settings.Default.alignLayer = alignLayers.SelectedValue.ToString();
                Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// Same rule, applied to the profile view style setting.
        /// </summary>
        private void profileViewStyle_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (profileViewStyle.SelectedValue != null && (inInitialize == false || Properties.Settings.Default.profileViewStyle == ""))
            {
                Properties.Settings.Default.profileViewStyle = profileViewStyle.SelectedValue.ToString();
                Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// Same rule, applied to the profile view band setting.
        /// </summary>
        private void profileViewBand_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (profileViewBand.SelectedValue != null && (inInitialize == false || Properties.Settings.Default.profileViewBand == ""))
            {
                Properties.Settings.Default.profileViewBand = profileViewBand.SelectedValue.ToString();
                Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// Same rule, applied to the surface profile label setting.
        /// </summary>
        private void profileSurfaceLabels_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (profileSurfaceLabels.SelectedValue != null && (inInitialize == false || Properties.Settings.Default.profileSurfaceLabel == ""))
            {
                Properties.Settings.Default.profileSurfaceLabel = profileSurfaceLabels.SelectedValue.ToString();
                Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// Same rule, applied to the surface profile style setting.
        /// </summary>
        private void profileSurfaceStyle_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (profileSurfaceStyle.SelectedValue != null && (inInitialize == false || Properties.Settings.Default.profileSurfaceStyle == ""))
            {
                Properties.Settings.Default.profileSurfaceStyle = profileSurfaceStyle.SelectedValue.ToString();
                Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// Same rule, applied to the surface profile layer setting.
        /// </summary>
        private void profileSurfaceLayers_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (profileSurfaceLayers.SelectedValue != null && (inInitialize == false || Properties.Settings.Default.profileSurfaceLayer == ""))
            {
                Properties.Settings.Default.profileSurfaceLayer = profileSurfaceLayers.SelectedValue.ToString();
                Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// Same rule, applied to the design profile label setting.
        /// </summary>
        private void profileRasanteLabels_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (profileRasanteLabels.SelectedValue != null && (inInitialize == false || Properties.Settings.Default.profileRasanteLabel == ""))
            {
                Properties.Settings.Default.profileRasanteLabel = profileRasanteLabels.SelectedValue.ToString();
                Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// Same rule, applied to the design profile style setting.
        /// </summary>
        private void profileRasanteStyle_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (profileRasanteStyle.SelectedValue != null && (inInitialize == false || Properties.Settings.Default.profileRasanteStyle == ""))
            {
                Properties.Settings.Default.profileRasanteStyle = profileRasanteStyle.SelectedValue.ToString();
                Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// Same rule, applied to the design profile layer setting, the last of the eleven boxes.
        /// </summary>
        private void profileRasanteLayers_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (profileRasanteLayers.SelectedValue != null && (inInitialize == false || Properties.Settings.Default.profileRasanteLayer == ""))
            {
                Properties.Settings.Default.profileRasanteLayer = profileRasanteLayers.SelectedValue.ToString();
                Properties.Settings.Default.Save();
            }
        }
    }
}
