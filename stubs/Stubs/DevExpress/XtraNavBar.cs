// Stand-in for DevExpress.XtraNavBar (DevExpress WinForms, not served by any package registry
// here): the navigation bar groups and item links whose captions 004 translates.
using System.Collections.Generic;
using System.Windows.Forms;

namespace DevExpress.XtraNavBar
{
    public class NavBarItem
    {
        public string Caption { get; set; }
    }

    public class NavBarItemLink
    {
        public NavBarItemLink(NavBarItem item)
        {
            Item = item;
        }

        public NavBarItem Item { get; private set; }
    }

    public class NavBarGroup
    {
        public NavBarGroup()
        {
            ItemLinks = new List<NavBarItemLink>();
        }

        public string Caption { get; set; }
        public List<NavBarItemLink> ItemLinks { get; private set; }
    }

    public class NavBarControl : Control
    {
        public NavBarControl()
        {
            Groups = new List<NavBarGroup>();
        }

        public List<NavBarGroup> Groups { get; private set; }
    }
}
