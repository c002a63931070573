/*
 * Connects the network settings screen to a NetworkViewModel. The constructor builds the controls,
 * creates the view model and subscribes to its PropertyChanged event. When the view model
 * announces a new NetworkItem, BindData attaches each LAN and modem field to a property of that
 * item. The Save button hands control back to the view model. When the handle is destroyed, the
 * view unsubscribes and disposes the view model.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using brimelio.FiscalPOS.UI.Helpers;
using brimelio.FiscalPOS.UI.ViewModels;

namespace brimelio.FiscalPOS.UI.Views
{
    public partial class NetworkView : UserControl
    {
        public NetworkViewModel ViewModel { get; private set; }

        public NetworkView()
        {
            InitializeComponent();
            ViewModel = new NetworkViewModel();

            // Nothing is bound yet; binding waits until the view model raises a change for
            // NetworkItem.
            ViewModel.PropertyChanged += ViewModel_PropertyChanged;
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            // After this runs, ViewModel is null, so a second call skips the cleanup.
            if (ViewModel != null)
            {
                ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
                ViewModel.Dispose();
                ViewModel = null;
            }

            base.OnHandleDestroyed(e);
        }

        void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other property changes are ignored; only a new NetworkItem triggers rebinding.
            if (e.PropertyName == "NetworkItem") 
            { 
                BindData(); 
            }
        }


        private void BindData()
        {
            if (ViewModel == null || ViewModel.NetworkItem == null)
            {
                return;
            }

            // Source property names are plain strings, so renaming a NetworkItem property breaks
            // these bindings without a compile error.
            BindingHelper.ClassicBinding(txtLanIp, "Text", ViewModel.NetworkItem, "LANIP");
            BindingHelper.ClassicBinding(txtLanMask, "Text", ViewModel.NetworkItem, "LANMask");
            BindingHelper.ClassicBinding(txtLanGateway, "Text", ViewModel.NetworkItem, "LANGateway");
            // The port is bound through Value, a decimal that the designer limits to 0–65535.
            BindingHelper.ClassicBinding(nupLanPort, "Value", ViewModel.NetworkItem, "LANPort");
            BindingHelper.ClassicBinding(txtLanDns1, "Text", ViewModel.NetworkItem, "LANDNS1");
            BindingHelper.ClassicBinding(txtLanDns2, "Text", ViewModel.NetworkItem, "LANDNS2");
            BindingHelper.ClassicBinding(txtLanMac, "Text", ViewModel.NetworkItem, "LANMAC");
            BindingHelper.ClassicBinding(chkLanDhcp, "Checked", ViewModel.NetworkItem, "LANDHCP");
            

            BindingHelper.ClassicBinding(txtModemApn1, "Text", ViewModel.NetworkItem, "ModemAPN1");
            BindingHelper.ClassicBinding(txtModemUser1, "Text", ViewModel.NetworkItem, "ModemUser1");
            BindingHelper.ClassicBinding(txtModemPass1, "Text", ViewModel.NetworkItem, "ModemPassword1");

            BindingHelper.ClassicBinding(txtModemApn2, "Text", ViewModel.NetworkItem, "ModemAPN2");
            BindingHelper.ClassicBinding(txtModemUser2, "Text", ViewModel.NetworkItem, "ModemUser2");
            BindingHelper.ClassicBinding(txtModemPass2, "Text", ViewModel.NetworkItem, "ModemPassword2");
        }


        private void btnSave_Click(object sender, EventArgs e)
        {
            ViewModel.OnSave();
        }
    }
}
