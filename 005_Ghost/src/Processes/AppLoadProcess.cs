using CommonLib;
using CommonLib.Multithreading;
using Ghost.Diagrams;
using Ghost.Languages;
using Ghost.ViewModels;
using NetworkManagement;
using NetworkManagement.Diagrams;
using System;
using System.Collections.Generic;
using System.Data.EntityClient;
using System.Linq;
using System.Windows;

namespace Ghost.Processes
{
    /// <summary>
    /// Runs on a background worker in three stages: connection lines, then device placement, then
    /// map resizing. Any exception stops the remaining stages and is only logged.
    /// </summary>
    public class AppLoadProcess : BackgroundProcess
    {
        private ApplicationModel mainmodel;
        public bool PlaceDevices { get; set; }
        public bool PlaceConnections { get; set; }

        public AppLoadProcess(ApplicationModel model, bool allProcesses)
        {
            mainmodel = model;
            this.ProcessName = "Loading Application";
            this.PlaceConnections = allProcesses;
            this.PlaceDevices = allProcesses;
        }

        protected override void StartProcess()
        {
            this.Status = "Loading...";
            bw.DoWork += new System.ComponentModel.DoWorkEventHandler(bw_DoWork);            
            bw.RunWorkerAsync();
        }

        void bw_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {
                //load in connection lines
                if (PlaceConnections)
                {
                    this.Status = "Creating diagram connections";
                    // One step for each neighbor and one more for the step after the loop.
                    this.TotalIterations = mainmodel.Neighbors.Count() + 1;
                    this.CurrentIteration = 0;
                    foreach (Neighbor n in mainmodel.Neighbors)
                    {
                        var sourceDevice = n.Device;
                        // Neighbors whose remote device is not among the loaded devices get no
                        // line.
                        var destDevice = mainmodel.Devices.FirstOrDefault(x => x.dvcID == n.neiRemoteDeviceID);
                        if (sourceDevice == null || destDevice == null)
                        {
                            // Skipped neighbors still advance progress, so the count stays in step
                            // with Neighbors.
                            UpdateIteration();
                            continue;
                        }
                        NeighborLine nl = new NeighborLine(sourceDevice, destDevice, n);
                        //by default we hide many of these types of labels;
                        nl.AutoHideLabels = true;
                        // A line whose ID already exists is not added again, so a rerun does not
                        // duplicate lines. The add goes through AppDispatcher.Invoke, which blocks
                        // until done, so later iterations of this loop already see each added
                        // line.
                        if (!mainmodel.NeighborLines.Any(x => x.ID == nl.ID))
                        {
                            //as we create lines we will want to test if two connectors with the same media types from two same devices adjacent to one another.
                            //if that's the case, we want to assign the arc on one of the lines as the opposite of the other.
                            var checkNL = mainmodel.NeighborLines.FirstOrDefault(x => x.ID.StartsWith(nl.ID.Substring(0, 72)));
                            // The first 72 characters of the ID are taken as identifying the
                            // device pair. Both lines would otherwise curve the same way and
                            // overlap, so the new one gets the opposite sweep. An ID shorter than
                            // 72 characters throws, which ends the whole job through the outer
                            // catch.
                            if (checkNL != null)
                            {
                                //they both are the same LineArc, so let's flip which direction the other line goes in
                                nl.Arc.SweepDirection = checkNL.Arc.SweepDirection == System.Windows.Media.SweepDirection.Clockwise ? System.Windows.Media.SweepDirection.Counterclockwise : System.Windows.Media.SweepDirection.Clockwise;
                            }
                            //need to update this list on the appdispatcher
                            mainmodel.AppDispatcher.Invoke(new Action(() => { mainmodel.NeighborLines.Add(nl); }));
                        }
                        UpdateIteration();
                    }

                       UpdateIteration();

                }

                //get devices now loaded up
                if (PlaceDevices && mainmodel.Devices.Count > 0)
                {
                    // The Count > 0 guard matters because the Max and Min calls below throw on an
                    // empty sequence.
                    this.Status = "Placing devices on diagram";
                    // Three steps here: auto-placement, line styling and map resizing, each
                    // followed by one UpdateIteration.
                    this.TotalIterations = 3;
                    this.CurrentIteration = 0;

                    // logic to set initial locations based off of neighbor data
                    if(mainmodel.DevicesViewModel.DiagramAutoPlaceShapes) {
                        var ap = new AutoPlacement()
                        {
                            CoreDeviceRatio = mainmodel.DevicesViewModel.DiagramCoreSelection,
                            CoreRadius = mainmodel.DevicesViewModel.DiagramCoreRadius
                        };
                        // Runs only when auto-placement is enabled; otherwise the devices keep
                        // their current coordinates.
                        ap.Place(mainmodel.Devices.ToList(), 
                            new Size(mainmodel.DevicesViewModel.MapWidth, mainmodel.DevicesViewModel.MapHeight),
                            new Dictionary<string, string>());
                    }
                    UpdateIteration();

                    //now we've got the devices placed, let's go through and set everything adjacent
                    foreach (var nl in mainmodel.NeighborLines)
                    {
                        nl.AutoHideLabels = mainmodel.DevicesViewModel.DiagramHideConnectorLabels;
                        nl.IsLabelVisible = !mainmodel.DevicesViewModel.DiagramHideConnectorLabels;

                        // apply arc magnitude differently for core lines
                        if (nl.ShapeA.ShapePlacementLevel == 1 && nl.ShapeB.ShapePlacementLevel == 1)
                        {
                            // A line counts as core only when both ends are at placement level 1.
                            nl.Arc.Recalculate(mainmodel.DevicesViewModel.DiagramArcMagnitudeCore);
                        }
                        else
                        {
                            nl.Arc.Recalculate(mainmodel.DevicesViewModel.DiagramArcMagnitude);
                        }

                        // Only CDP and IPROUTE lines can be hidden by these toggles; any other
                        // connection type is always made visible.
                        if (mainmodel.DevicesViewModel.DiagramShowCDPConnections == false && nl.ConnectionType == "CDP")
                                nl.IsVisible = false;
                        else if (mainmodel.DevicesViewModel.DiagramShowRouteConnections == false && nl.ConnectionType == "IPROUTE")
                            nl.IsVisible = false;
                        else
                            nl.IsVisible = true;
                    }
                    UpdateIteration();

                    //resize map
                    double maxX = mainmodel.Devices.Max(x => x.X);
                    double maxY = mainmodel.Devices.Max(x => x.Y);
                    double minX = mainmodel.Devices.Min(x => x.X);
                    double minY = mainmodel.Devices.Min(x => x.Y);

                    // Check and move X coordinates
                    if (minX < 0)
                    {
                        // Example: minX = -40 gives offset 45, so the leftmost device lands at X =
                        // 5.
                        double offset = Math.Abs(minX) + 5; // Adjusting by 5 to ensure it does not exceed zero, use offset for ease of use
                        foreach (Device d in mainmodel.Devices)
                            d.X += offset; // Change coordinates
                    }
                    else if (minX > 300) // provide padding and bound check for missing downstream devices without coordinates
                    {
                        // Example: minX = 450 shifts every X by 350, so the leftmost device lands
                        // at 100. A minX from 0 to 300 is left unchanged.
                        foreach (Device d in mainmodel.Devices)
                            d.X -= minX - 100; // Move it to start at 100
                    }

                    // Check and move Y coordinates
                    if (minY < 0)
                    {
                        double offset = Math.Abs(minY) + 5; // Adjusting by 5 to ensure it does not exceed zero, use offset for ease of use
                        foreach (Device d in mainmodel.Devices)
                            d.Y += offset; // Change coordinates
                    }
                    else if (minY > 300) // provide padding and bound check for missing downstream devices without coordinates
                    {
                        foreach (Device d in mainmodel.Devices)
                            d.Y -= minY - 100; // Move it to start at 100
                    }

                    // Reset maxX and maxY for MapSize calculation
                    maxX = mainmodel.Devices.Max(x => x.X);
                    // Recomputed because the shifts above moved every device.
                    maxY = mainmodel.Devices.Max(x => x.Y);
                    
                    // Each side is at least 1000, otherwise the largest coordinate plus 300 of
                    // padding. Example: maxY = 1200 gives a height of 1500.
                    mainmodel.DevicesViewModel.MapHeight = Math.Max(1000, maxY+300);
                    mainmodel.DevicesViewModel.MapWidth = Math.Max(1000, maxX+300);

                    UpdateIteration();
                }

            }
            catch(Exception ex)
            {
                mainmodel.Log(String.Format("Error loading diagram: {0}", ex.Message), LogLevel.ERROR, false);
            }
        }
    }
}
