/*
 * Backs the networks view. It adds and deletes enclaves, manages credentials and their links to
 * devices, and keeps IP address filters in order. Each action works on a selection held by the
 * shared ApplicationModel (SelectedNetwork, SelectedCredential or SelectedFilter). It changes the
 * entity context in DBmodel, saves, and then updates the matching observable collection, so the UI
 * lists follow the database. Credential-to-device links are edited in steps: EditCredentials sets
 * each device's IsCurrentCredentialApplied flag, the user changes the flags
 * (MarkAllDevicesApplyCreds can set them all), and ApplyCredentialDeviceList turns the flags into
 * added or deleted DeviceCredential rows. Every public method catches its own exceptions and hands
 * them to the main model's Log, including the errors it throws for a missing selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using NetworkManagement;
using Ghost.Dialogs;
using System.Data.EntityClient;
using System.Data;
using System.Data.SqlServerCe;
using System.Data.Objects;
using CommonLib;
using CommonLib.ViewModels;
using Ghost.Views;
using Ghost.DataModels;
using System.Xaml;

namespace Ghost.ViewModels
{
    public class NetworksModel : ISubViewModel, INotifyPropertyChanged
    {
        private ApplicationModel mainmodel;
        private System.Windows.Controls.UserControl view;
        private string name;

        public NetworksModel(ApplicationModel model)
        {
            this.mainmodel = model;

            // The view is created here with this model as its data context.
            this.view = new Ghost.Views.NetworksView();
            this.view.DataContext = this;

            model.Log("Networks model loaded", LogLevel.DEBUG);
        }

        public void AddNetwork()
        {
            try
            {
                // Any exception from the feature check skips the rest of the method, so nothing is
                // created.
                this.mainmodel.FeatureAuthorization(Features.ADDNETWORK);
                
                // The enclave is saved before it is added to Networks, so a failed save leaves the
                // UI list unchanged.
                Enclave newEnclave = Enclave.CreateEnclave(Guid.NewGuid(), "New Enclave");
                this.mainmodel.DBmodel.Enclaves.AddObject(newEnclave);
                this.mainmodel.Save();
                
                this.mainmodel.Networks.Add(newEnclave);
                this.mainmodel.SelectedNetwork = newEnclave;
            }
            catch (Exception e)
            {
                this.mainmodel.Log(e, true);
            }
        }

        public void DeleteNetwork()
        {
            try
            {
                this.mainmodel.FeatureAuthorization(Features.DELETENETWORK);
                
                if (this.mainmodel.SelectedNetwork == null)
                    throw new Exception(ApplicationModel.GetErrorMessage("nv1015", new string[0]));

                if (System.Windows.MessageBox.Show("Are you sure you want to delete the selected network, this will delete all associated devices and credentials?", "Warning", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.No)
                    return;
                
                // Credential links and job rows for every device in the network are deleted before
                // the enclave itself. ToList runs each query first, so the sets are not changed
                // while their query is still being enumerated.
                foreach (var credential in this.mainmodel.DBmodel.DeviceCredentials.Where(x => x.Device.dvcEnclaveID == this.mainmodel.SelectedNetwork.encID).ToList())
                    this.mainmodel.DBmodel.DeviceCredentials.DeleteObject(credential);
                foreach (var job in this.mainmodel.DBmodel.JobsDevices.Where(x => x.Device.dvcEnclaveID == this.mainmodel.SelectedNetwork.encID).ToList())
                    this.mainmodel.DBmodel.JobsDevices.DeleteObject(job);
                
                this.mainmodel.DBmodel.Enclaves.DeleteObject(this.mainmodel.SelectedNetwork);
                this.mainmodel.Save();

                // After deletion the first remaining network is selected, or null when none are
                // left.
                this.mainmodel.Networks.Remove(this.mainmodel.SelectedNetwork);
                this.mainmodel.SelectedNetwork = this.mainmodel.Networks.FirstOrDefault();
            }
            catch (Exception e)
            {
                this.mainmodel.Log(e, true);
            }
        }

        public void EditCredentials()
        {
            try
            {
                Ghost.Views.CredentialsView credView = new CredentialsView();
                credView.DataContext = this;

                NoneCancelDialogWindow dialog = new NoneCancelDialogWindow(credView, "Edit Credentials");
                dialog.Width = 600;
                dialog.Height = 600;

                // Each device's flag starts as whether it already has a link to the selected
                // credential; with no credential selected every flag is false.
                foreach(Device device in this.mainmodel.Devices)
                {
                    device.IsCurrentCredentialApplied = (this.mainmodel.SelectedCredential != null ? device.DeviceCredentials.Any(x => x.Credential == this.mainmodel.SelectedCredential) : false);
                }

                dialog.ShowDialog();

                // Once the modal dialog closes, the flags the user set are written back as links;
                // with no credential selected this step is skipped.
                if (this.mainmodel.SelectedCredential != null)
                    ApplyCredentialDeviceList();

                dialog.Content = null;              
            }
            catch (Exception e)
            {
                this.mainmodel.Log(e, true);
            }
        }

        /// <summary>
        /// Only sets the flags; no links change until ApplyCredentialDeviceList runs.
        /// </summary>
        public void MarkAllDevicesApplyCreds(bool value)
        {
            try
            {
                foreach (Device device in this.mainmodel.Devices)
                {
                    device.IsCurrentCredentialApplied = value;
                }
            }
            catch (Exception e)
            {
                this.mainmodel.Log(e, true);
            }
        }

        public void ApplyCredentialDeviceList()
        {
            try
            {
                if (this.mainmodel.SelectedCredential == null)
                    throw new Exception(ApplicationModel.GetErrorMessage("nv1036", new string[0]));

                // Each device is reconciled against its flag. A set flag with no link adds a link,
                // a link with a cleared flag deletes it, and otherwise nothing changes. For
                // example, device A flagged without a link gains one, device B unflagged with a
                // link loses it, and device C flagged with a link is left alone.
                foreach (Device device in this.mainmodel.Devices)
                {
                    bool found = device.DeviceCredentials.Any(x => x.Credential == this.mainmodel.SelectedCredential);

                    if (device.IsCurrentCredentialApplied && !found)
                    {
                        // The new link is attached to both the credential's and the device's
                        // DeviceCredentials collections, which ties it to both ends before the
                        // single save.
                        DeviceCredential newdevcred = new DeviceCredential();
                        this.mainmodel.SelectedCredential.DeviceCredentials.Add(newdevcred);
                        newdevcred.dcID = Guid.NewGuid();
                        device.DeviceCredentials.Add(newdevcred);
                    }
                    else if (found && !device.IsCurrentCredentialApplied)
                    {
                        this.mainmodel.DBmodel.DeviceCredentials.DeleteObject(device.DeviceCredentials.First(x => x.Credential == this.mainmodel.SelectedCredential));
                    }
                }

                // One save stores every added and deleted link from the loop.
                this.mainmodel.Save();
            }
            catch (Exception e)
            {
                this.mainmodel.Log(e, true);
            }
        }

        public void RemoveCredential()
        {
            try
            {
                if (this.mainmodel.SelectedCredential == null)
                    throw new Exception(ApplicationModel.GetErrorMessage("nv1036", new string[0]));

                if (System.Windows.MessageBox.Show("Are you sure you want to remove this credential.", "Warning", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.No)
                    return;

                // PreDelete is given the context before the credential is deleted. The deletion is
                // then saved with SaveChanges on the context directly.
                this.mainmodel.SelectedCredential.PreDelete(this.mainmodel.DBmodel);
                this.mainmodel.DBmodel.Credentials.DeleteObject(this.mainmodel.SelectedCredential);
                this.mainmodel.DBmodel.SaveChanges();
                
                // The UI list is updated only after the save, and the first remaining credential,
                // or null, becomes selected.
                this.mainmodel.Credentials.Remove(this.mainmodel.SelectedCredential);
                this.mainmodel.SelectedCredential = this.mainmodel.Credentials.FirstOrDefault();
            }
            catch (Exception e)
            {
                this.mainmodel.Log(e, true);
            }
        }

        public void EditCredential()
        {
            try
            {
                if (this.mainmodel.SelectedCredential == null)
                    throw new Exception(ApplicationModel.GetErrorMessage("nv1036", new string[0]));

                NewCredentials credentialsDialog = new Ghost.Dialogs.NewCredentials(this.mainmodel.DBmodel.CredentialTypes, this.mainmodel.SelectedCredential);
                // The dialog edits SelectedCredential in place. On anything but OK, Refresh with
                // StoreWins reloads its values from the database and discards those edits.
                bool? result = credentialsDialog.ShowDialog();

                if (result == true && result != null)
                {                
                    this.mainmodel.Save();
                }
                else
                {
                    this.mainmodel.DBmodel.Refresh(RefreshMode.StoreWins, this.mainmodel.SelectedCredential);
                }
            }
            catch (Exception e)
            {
                this.mainmodel.Log(e, true);
            }
        }

        public void AddCredential(bool defaultCred = false)
        {
            try
            {
                if (this.mainmodel.SelectedNetwork == null)
                    throw new Exception(ApplicationModel.GetErrorMessage("nv1015", new string[0]));

                NewCredentials credentialsDialog = new Ghost.Dialogs.NewCredentials(this.mainmodel.DBmodel.CredentialTypes.ToList());
                // The defaultCred argument only presets the flag; it is read again after the
                // dialog closes, so the value left in the dialog decides.
                credentialsDialog.SelectedCredential.crdIsGlobalDefault = defaultCred;
                bool? result = credentialsDialog.ShowDialog();

                if (result == true && result != null)
                {
                    // The credential is attached to the selected network and saved before it
                    // appears in the Credentials list.
                    this.mainmodel.SelectedNetwork.Credentials.Add(credentialsDialog.SelectedCredential);
                    this.mainmodel.DBmodel.SaveChanges();
                    this.mainmodel.Credentials.Add(credentialsDialog.SelectedCredential);

                    if (credentialsDialog.SelectedCredential.crdIsGlobalDefault)
                    {
                        // A global default credential is linked to every device currently in the
                        // main model's Devices list, each link with a fresh dcID.
                        foreach (Device device in this.mainmodel.Devices)
                        {
                            DeviceCredential newDeviceCred = new DeviceCredential();
                            newDeviceCred.dcID = Guid.NewGuid();
                            newDeviceCred.Device = device;
                            newDeviceCred.Credential = credentialsDialog.SelectedCredential;
                            device.DeviceCredentials.Add(newDeviceCred);
                        }
                    }

                    // The credential just added is last in the list, so it becomes the selection;
                    // the second save stores the device links.
                    this.mainmodel.SelectedCredential = this.mainmodel.Credentials.Last();
                    this.mainmodel.Save();
                }
            }
            catch (Exception e)
            {
                this.mainmodel.Log(e, true);
            }
        }

        public void EditFilters()
        {
            try
            {
                // The filter editor is opened without blocking and is given this model.
                EditFilters filters = new Ghost.Dialogs.EditFilters(this);
                filters.Show();          
            }
            catch (Exception e)
            {
                this.mainmodel.Log(e, true);
            }
        }

        public void DeleteFilter()
        {
            try
            {
                if (this.mainmodel.SelectedFilter == null)
                    throw new Exception(ApplicationModel.GetErrorMessage("nv1037", new string[0]));

                // Remaining filters keep their efOrder values, so gaps can appear. AddFilter takes
                // the maximum plus one and the move methods swap values, so neither needs
                // consecutive numbers.
                this.mainmodel.DBmodel.EnclaveFilters.DeleteObject(this.mainmodel.SelectedFilter);
                this.mainmodel.DBmodel.SaveChanges();
                this.mainmodel.Filters.Remove(this.mainmodel.SelectedFilter);

                this.mainmodel.SelectedFilter = this.mainmodel.Filters.FirstOrDefault();
            }
            catch (Exception e)
            {
                this.mainmodel.Log(e, true);
            }
        }

        public void MoveFilterUp()
        {
            try
            {
                if (this.mainmodel.SelectedFilter == null)
                    throw new Exception(ApplicationModel.GetErrorMessage("nv1037", new string[0]));

                // The move swaps efOrder with the previous filter, saves, and then moves the item
                // in Filters, keeping list position and stored order in step. For example, with
                // A(0) and B(2) and B selected at index 1, B gets 0, A gets 2, and the list
                // becomes B, A. The first filter cannot move up.
                int index = this.mainmodel.Filters.IndexOf(this.mainmodel.SelectedFilter);
                if (index == 0)
                    return;

                int tempOrder = this.mainmodel.SelectedFilter.efOrder;
                this.mainmodel.SelectedFilter.efOrder = this.mainmodel.Filters[index - 1].efOrder;
                this.mainmodel.Filters[index - 1].efOrder = tempOrder;
                this.mainmodel.Save();

                this.mainmodel.Filters.Move(index, index - 1);
            }
            catch (Exception e)
            {
                this.mainmodel.Log(e, true);
            }
        }

        public void MoveFilterDown()
        {
            try
            {
                if (this.mainmodel.SelectedFilter == null)
                    throw new Exception(ApplicationModel.GetErrorMessage("nv1037", new string[0]));


                // Mirror of MoveFilterUp: the last filter cannot move down. Otherwise efOrder is
                // swapped with the next filter before the list item moves one place later.
                int index = this.mainmodel.Filters.IndexOf(this.mainmodel.SelectedFilter);
                if (index == this.mainmodel.Filters.Count - 1)
                    return;

                int tempOrder = this.mainmodel.SelectedFilter.efOrder;
                this.mainmodel.SelectedFilter.efOrder = this.mainmodel.Filters[index + 1].efOrder;
                this.mainmodel.Filters[index + 1].efOrder = tempOrder;
                this.mainmodel.Save();

                this.mainmodel.Filters.Move(index, index + 1);
            }
            catch (Exception e)
            {
                this.mainmodel.Log(e, true);
            }
        }

        public void AddFilter()
        {
            try
            {
                IPAddressFilter filter = new IPAddressFilter();
                bool? result = filter.ShowDialog();
                if (result == true && result != null)
                {
                    // The new filter goes after the existing ones. With filters of efOrder 0, 2
                    // and 3 it gets efOrder 4; the first filter gets 0.
                    filter.SelectedFilter.efOrder = this.mainmodel.Filters.Count == 0 ? 0 : this.mainmodel.Filters.Max(x => x.efOrder) + 1;
                    // The filter is added to the selected network and to the UI list before the
                    // save.
                    this.mainmodel.SelectedNetwork.EnclaveFilters.Add(filter.SelectedFilter);
                    this.mainmodel.Filters.Add(filter.SelectedFilter);
                    this.mainmodel.Save();
                }
            }
            catch (Exception e)
            {
                this.mainmodel.Log(e, true);
            }
        }

        #region Fields
        /// <summary>
        /// Exposes the shared main model to code holding this model, such as the credentials view
        /// and the filter editor it is passed to.
        /// </summary>
        public ApplicationModel MainModel
        {
            get { return this.mainmodel; }
        }
        #endregion

        #region ISubViewModel Implementation
        public string Name
        {
            get { return this.name; }
            set
            {
                this.name = value;
                this.propertyChanged("Name");
            }
        }

        public System.Windows.Controls.UserControl View
        {
            get { return this.view; }
            set
            {
                this.view = value;
                this.propertyChanged("View");
            }
        }
        #endregion

        #region Property Change Mahcinery
        public event PropertyChangedEventHandler PropertyChanged;
        private void propertyChanged(string name)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
        #endregion
    }
}
