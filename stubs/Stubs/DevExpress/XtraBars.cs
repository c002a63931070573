// Stand-in for DevExpress.XtraBars and DevExpress.XtraBars.Ribbon (DevExpress WinForms, not served
// by any package registry here): the bar items, bar manager and ribbon pages whose captions 004
// translates.
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
    public class BarItem : Component
    {
        public string Caption { get; set; }
    }

    public class BarButtonItem : BarItem
    {
    }

    public class BarManager : Component
    {
        public BarManager()
        {
            Items = new List<BarItem>();
        }

        public List<BarItem> Items { get; private set; }
    }
}

namespace DevExpress.XtraBars.Ribbon
{
    public class RibbonPageGroup
    {
        public string Text { get; set; }
    }

    public class RibbonPage
    {
        public RibbonPage()
        {
            Groups = new List<RibbonPageGroup>();
        }

        public string Text { get; set; }
        public List<RibbonPageGroup> Groups { get; private set; }
    }

    public class RibbonControl : Control
    {
        public RibbonControl()
        {
            Pages = new List<RibbonPage>();
            Items = new List<DevExpress.XtraBars.BarItem>();
        }

        /// <summary>
        /// Pages and Items are plain lists in this stub; in DevExpress, Pages is a
        /// RibbonPageCollection and Items a RibbonBarItems collection.
        /// </summary>
        public List<RibbonPage> Pages { get; private set; }
        public List<DevExpress.XtraBars.BarItem> Items { get; private set; }
    }
}
