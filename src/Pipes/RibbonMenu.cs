/*
 * Builds the add-in's ribbon tab and wires its buttons to drawing commands. AddMenu replaces any
 * existing tab with the same id, then adds one panel whose three large buttons each carry a
 * command string. When a button is pressed, the shared command handler sends that string to the
 * active drawing, which runs the named command as if typed. Button images come from a resource
 * bitmap converted to a WPF image at 32 by 32 pixels.
 */
using System.Drawing;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.Windows;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using ImageFormat = System.Drawing.Imaging.ImageFormat;

namespace Pipes
{
    class RibbonMenu
    {
        /// <summary>
        /// Shared by every button; CanExecute returns true, so the buttons are always enabled.
        /// </summary>
        public class RibbonCommandHandler : ICommand
        {
            public bool CanExecute(object parameter)
            {
                return true;
            }

            public event System.EventHandler CanExecuteChanged;

            public void Execute(object parameter)
            {
                // Only ribbon buttons are handled; any other parameter does nothing.
                if (parameter is RibbonButton)
                {
                    RibbonButton rib = parameter as RibbonButton;
                    Document currentDoc = Application.DocumentManager.MdiActiveDocument;
                    // The trailing space in each command string acts as Enter, so the command
                    // starts without further input; the arguments activate the document and echo
                    // the command.
                    currentDoc.SendStringToExecute(rib.CommandParameter.ToString(), true, false, true);
                }
            }
        }

        public class Images
        {
            /// <summary>
            /// Converts a GDI bitmap to a WPF image by writing it as PNG into a memory stream and
            /// decoding that stream at the requested height and width.
            /// </summary>
            public static BitmapImage getBitmap(Bitmap image, int height, int width)
            {
                var ms = new System.IO.MemoryStream();
                image.Save(ms, ImageFormat.Png);
                BitmapImage bi = new BitmapImage();
                bi.BeginInit();
                bi.StreamSource = ms;
                bi.DecodePixelHeight = height;
                bi.DecodePixelWidth = width;
                bi.EndInit();
                return bi;
            }
        }

        public class NewMenu
        {
            public static void AddMenu()
            {
                RibbonControl ribbon = ComponentManager.Ribbon;
                // The ribbon is null when it has not been created yet, in which case no tab is
                // added.
                if (ribbon != null)
                {
                    // Removing a found tab first keeps repeated calls from leaving two tabs with
                    // the same id.
                    RibbonTab tab = ribbon.FindTab("Pelnonix");
                    if (tab != null)
                    {
                        ribbon.Tabs.Remove(tab);
                    }
                    tab = new RibbonTab();
                    tab.Title = "Pelnonix";
                    tab.Id = "Pelnonix";
                    ribbon.Tabs.Add(tab);
                    addContent(tab);
                }
            }

            /// <summary>
            /// The tab gets one panel; its buttons appear in the order they were added.
            /// </summary>
            private static void addContent(RibbonTab rtab)
            {
                rtab.Panels.Add(AligButton());
            }

            private static RibbonPanel AligButton()
            {
                RibbonPanelSource aPanelSource = new RibbonPanelSource();
                aPanelSource.Title = "Pelnonix";
                RibbonPanel aPanel = new RibbonPanel();
                aPanel.Source = aPanelSource;

                RibbonButton bt = new RibbonButton { Name = "Tuberias" };
                aPanelSource.DialogLauncher = bt;

                RibbonButton aButton = new RibbonButton();
                aButton.Name = "Tuberias";
                aButton.ShowText = true;
                aButton.Text = "Tuberias";
                aButton.Id = "Tuberias";
                // All three buttons use the same logo resource, scaled to 32 by 32 for the large
                // button size.
                aButton.LargeImage = Images.getBitmap(Properties.Resources.logo, 32, 32);
                aButton.Orientation = System.Windows.Controls.Orientation.Vertical;
                aButton.ShowImage = true;
                aButton.Size = RibbonItemSize.Large;

                aButton.CommandHandler = new RibbonCommandHandler();
                // Must match a command name registered in the drawing session, followed by a
                // space.
                aButton.CommandParameter = "showPallete ";
                aPanelSource.Items.Add(aButton);

                RibbonButton bt2 = new RibbonButton();
                bt2.Name = "Vista";
                bt2.ShowText = true;
                bt2.Text = "Crear Vista";
                bt2.Id = "Vista";
                bt2.LargeImage = Images.getBitmap(Properties.Resources.logo, 32, 32);
                bt2.Orientation = System.Windows.Controls.Orientation.Vertical;
                bt2.ShowImage = true;
                bt2.Size = RibbonItemSize.Large;
                bt2.CommandHandler = new RibbonCommandHandler();
                bt2.CommandParameter = "showFormCreateViewFrame ";
                aPanelSource.Items.Add(bt2);

                RibbonButton bt3 = new RibbonButton();
                bt3.Name = "Hojas";
                bt3.ShowText = true;
                bt3.Text = "Crear Hojas";
                bt3.Id = "Hojas";
                bt3.LargeImage = Images.getBitmap(Properties.Resources.logo, 32, 32);
                bt3.Orientation = System.Windows.Controls.Orientation.Vertical;
                bt3.ShowImage = true;
                bt3.Size = RibbonItemSize.Large;
                bt3.CommandHandler = new RibbonCommandHandler();
                bt3.CommandParameter = "showFormCreateSheets ";
                aPanelSource.Items.Add(bt3);

                return aPanel;
            }

            /// <summary>
            /// Builds a panel with only the "Crear Vista" button, set up the same way as the second
            /// button in AligButton.
            /// </summary>
            private static RibbonPanel CreateViewFrameButton()
            {
                RibbonPanelSource aPanelSource = new RibbonPanelSource();
                aPanelSource.Title = "Pelnonix";
                RibbonPanel aPanel = new RibbonPanel();
                aPanel.Source = aPanelSource;

                RibbonButton bt = new RibbonButton { Name = "Tuberias" };
                aPanelSource.DialogLauncher = bt;

                RibbonButton bt2 = new RibbonButton();
                bt2.Name = "Vista";
                bt2.ShowText = true;
                bt2.Text = "Crear Vista";
                bt2.Id = "Vista";
                bt2.LargeImage = Images.getBitmap(Properties.Resources.logo, 32, 32);
                bt2.Orientation = System.Windows.Controls.Orientation.Vertical;
                bt2.ShowImage = true;
                bt2.Size = RibbonItemSize.Large;
                bt2.CommandHandler = new RibbonCommandHandler();
                bt2.CommandParameter = "showFormCreateViewFrame ";
                aPanelSource.Items.Add(bt2);

                return aPanel;
            }
        }
    }
}
