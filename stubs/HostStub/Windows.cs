/*
 * Stand-in for the CAD host's window parts: the ribbon (none in a console host, so
 * ComponentManager.Ribbon is null) and a palette set that holds named panels.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Windows.Media;

namespace Autodesk.Windows
{
    public static class ComponentManager
    {
        public static RibbonControl Ribbon { get; set; }
    }

    public enum RibbonItemSize { Standard, Large }

    public class RibbonControl
    {
        public Collection<RibbonTab> Tabs { get; } = new Collection<RibbonTab>();

        public RibbonTab FindTab(string id)
        {
            foreach (RibbonTab tab in Tabs)
                if (tab.Id == id)
                    return tab;
            return null;
        }
    }

    public class RibbonTab
    {
        public string Title { get; set; }
        public string Id { get; set; }
        public Collection<RibbonPanel> Panels { get; } = new Collection<RibbonPanel>();
    }

    public class RibbonPanel
    {
        public RibbonPanelSource Source { get; set; }
    }

    public class RibbonPanelSource
    {
        public string Title { get; set; }
        public RibbonItem DialogLauncher { get; set; }
        public Collection<RibbonItem> Items { get; } = new Collection<RibbonItem>();
    }

    public class RibbonItem
    {
        public string Name { get; set; }
        public string Id { get; set; }
        public string Text { get; set; }
        public bool ShowText { get; set; }
        public bool ShowImage { get; set; }
        public ImageSource LargeImage { get; set; }
        public RibbonItemSize Size { get; set; }
    }

    public class RibbonButton : RibbonItem
    {
        public System.Windows.Controls.Orientation Orientation { get; set; }
        public ICommand CommandHandler { get; set; }
        public object CommandParameter { get; set; }
    }
}

namespace Autodesk.AutoCAD.Windows
{
    public class PaletteSet
    {
        readonly List<KeyValuePair<string, Visual>> palettes = new List<KeyValuePair<string, Visual>>();

        public PaletteSet(string name)
        {
            Name = name;
        }

        public string Name { get; set; }

        /// <summary>
        /// Visible is only a stored flag in this stub; in AutoCAD, setting it shows or hides the
        /// palette window.
        /// </summary>
        public bool Visible { get; set; }

        public void AddVisual(string name, Visual control)
        {
            // This stub only records the pair and returns nothing; AutoCAD's AddVisual adds a
            // palette showing the control and returns that Palette.
            palettes.Add(new KeyValuePair<string, Visual>(name, control));
        }
    }
}
