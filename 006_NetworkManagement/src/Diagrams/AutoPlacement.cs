/*
 * Lays out a list of network devices on a page by counting each device's distinct linked devices
 * and choosing one of three layouts from how those counts are spread. Place first resets each
 * device's placement state and neighbor count. It then sorts the devices into placement levels.
 * Level 1 holds cores on a circle around the page center. Level 2 holds devices on that circle, or
 * on a line running outward past the core they reach. Level 3 holds leftovers on a rectangle. The
 * coordinates come from CircularPlacement, VectorPlacement and RectangularPlacement, which pair
 * devices with cores through the ShapeProperties keys set here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace NetworkManagement.Diagrams
{
    public class AutoPlacement
    {
        /// <summary>
        /// This is compared with a device's neighbor count taken as a percentage of the mean count,
        /// and a device above it becomes a core in the many-hub layout. With a mean of 2.5, a
        /// device with 3 neighbors scores 120 and qualifies, while one with 2 scores exactly 80 and
        /// does not.
        /// </summary>
        public double CoreDeviceRatio = 80;//percent of the average connection count above which a device becomes a core device
        /// <summary>
        /// This is passed to CircularPlacement as a percentage, so the ring radius is this share of
        /// the smaller page side. On a 1000 by 800 page, 30 gives a radius of 240.
        /// </summary>
        public double CoreRadius = 30;//percentage of the minimum page width/height
        /// <summary>
        /// args is not read. When no device has any link, every device is still reset below, but no
        /// coordinates are set.
        /// </summary>
        public void Place(List<NetworkManagement.Device> shapes, Size pagesize, Dictionary<string, string> args)
        {
            if (shapes == null)
            {
                throw new Exception(NetworkManagement.Global.GetErrorMessage("nm1069"));
            }

            if (shapes.Count() == 0)
            {
                return;
            }

            Dictionary<int, int> shapesGroupedByConnectionsCount = new Dictionary<int, int>();
            double averageConnections = 0;
            foreach (Device shape in shapes)
            {
                // Counts distinct remote device IDs, so several neighbor entries for the same
                // remote device count once. Entries without a remote ID are ignored, and the
                // remote device need not be in the list.
                int connectionCount = shape.Neighbors.Where(x => x.neiRemoteDeviceID.HasValue).Select(z => z.neiRemoteDeviceID).Distinct().Count();
                if (shapesGroupedByConnectionsCount.ContainsKey((int)connectionCount))
                {
                    shapesGroupedByConnectionsCount[(int)connectionCount] = shapesGroupedByConnectionsCount[(int)connectionCount] + 1;
                }
                else
                {
                    shapesGroupedByConnectionsCount[(int)connectionCount] = 1;
                }
                // Level -1 marks a device as not yet assigned, and the later steps test for it. A
                // fresh property dictionary is given to each device so that the ID and NeighborID
                // keys come only from this run.
                shape.ShapeProperties = new Dictionary<string, string>();
                shape.ShapeNeighborCount = (int)connectionCount;
                averageConnections += connectionCount;
                shape.ShapePlacementLevel = -1;
                shape.DrawOrder = -1;
            }
            // This mean covers every device, including those with no links, and only the core test
            // in the many-hub layout uses it.
            averageConnections = averageConnections / (double)shapes.Count();

            // Number of devices with at least one distinct linked device.
            int isolatedDevices = (
                from x in shapesGroupedByConnectionsCount
                where x.Key > 0
                select x.Value
                ).Sum();
            int deviceWithOnlyOneNeighbor =
                (from x in shapesGroupedByConnectionsCount
                 where x.Key == 1
                 select x.Value
                 ).Sum();
            int deviceWith2Neighbors =
                (from x in shapesGroupedByConnectionsCount
                 where x.Key == 2
                 select x.Value
                ).Sum();
            int deviceWith3OrMoreNeighbors =
                (from x in shapesGroupedByConnectionsCount
                 where x.Key > 2
                 select x.Value
                ).Sum();
            // First() is safe because the list is non-empty, so the dictionary has at least one
            // entry.
            int highestConnectionCount =
                (from x in shapesGroupedByConnectionsCount.OrderByDescending(x => x.Key)
                select x
                ).First().Key;

            double averageConnection = 0;
            int placementPattern = 0;
            // Both conditions hold exactly when some device has a link; otherwise no layout runs.
            if (isolatedDevices > 0 && highestConnectionCount > 0)
            {
                Dictionary<string, string> pa_circularargs = new Dictionary<string,string>();
                Dictionary<string, string> pa_rectangularargs = new Dictionary<string,string>();
                Dictionary<string, string> pa_vectorargs = new Dictionary<string,string>();
                
                // The highest count as a percentage of the number of linked devices. A hub with 4
                // links among 10 linked devices gives 40, which passes the threshold of 30 below.
                averageConnection = (double)highestConnectionCount / (double)isolatedDevices * 100;

                CircularPlacement circular = new CircularPlacement();
                RectangularPlacement rectangular = new RectangularPlacement();
                VectorPlacement vector = new VectorPlacement();

                //determine placement rule
                if (deviceWith3OrMoreNeighbors == 1 && deviceWith2Neighbors == 1 && averageConnection > 30)
                {
                    // Pattern 1 needs exactly one device with three or more links, exactly one
                    // with two, and a hub percentage above 30.
                    placementPattern = 1;
                }
                // Pattern 2 needs more than two devices with three or more links, so it can never
                // overlap pattern 1. Anything that matches neither falls to the single circle.
                if (deviceWith3OrMoreNeighbors > 2)
                {
                    placementPattern = 2;
                }

                // Devices with no links keep level -1 here and are not moved.
                if (placementPattern == 1)//core connector only
                {
                    // Chooses the first device whose own count equals highestConnectionCount.
                    Device core = shapes.First(x => x.ShapeNeighborCount == highestConnectionCount);
                    core.ShapePlacementLevel = 1;
                    core.X = pagesize.Width / 2;
                    core.Y = pagesize.Height / 2;

                    foreach (Device x in shapes.Where(x => x.ShapeNeighborCount > 0 && x.ShapePlacementLevel != 1))
                    {
                        x.ShapePlacementLevel = 2;
                    }

                    pa_circularargs["-radius"] = $"{CoreRadius}%";

                    // The ring is centered on the hub's own position, so it surrounds the hub.
                    circular.Place(shapes.Where(x => x.ShapePlacementLevel == 2), new Point(pagesize.Width / 2, pagesize.Height / 2), pagesize, pa_circularargs);
                }
                else if (placementPattern == 2)
                {
                    // The first two devices in list order always become cores, whatever their
                    // counts, because placed starts below this limit. After those two, only
                    // devices scoring above CoreDeviceRatio join.
                    int corePercentRatio = 2;
                    double averageConnectionPercent = (double)deviceWith3OrMoreNeighbors / (double)isolatedDevices;
                    int placed = 0;
                    foreach (Device shape in shapes)
                    {
                        var connectionRatio = ((double)shape.ShapeNeighborCount / averageConnections) * 100d;
                        if (connectionRatio > CoreDeviceRatio || placed < corePercentRatio)
                        {
                            shape.ShapePlacementLevel = 1;
                            // VectorPlacement.JoinPlace matches this ID key against each level-2
                            // device's NeighborID.
                            shape.ShapeProperties["ID"] = shape.dvcID.ToString();
                            placed++;
                        }
                    }
                    var coreConnectors = shapes.Where(x => x.ShapePlacementLevel == 1).Select(x => x.dvcID);
                    
                    //in order to keep orphans devices in tact one has to search for which device in the core thay connect to.
                    foreach (Device shape in shapes.Where(x => x.ShapeNeighborCount > 0 && x.ShapePlacementLevel == -1))
                    {
                        // Each device gets a fresh visited list, so each search starts over.
                        // Devices whose links never reach a core stay at -1.
                        Device fixedPartner = SearchForConnectedCore(shape, shapes, new List<Guid?>());
                        if (fixedPartner != null)
                        {
                            shape.ShapeProperties["NeighborID"] = fixedPartner.dvcID.ToString();
                            shape.ShapePlacementLevel = 2;
                        }
                    }
                    // Level 3 collects devices with no links plus those that cannot reach any
                    // core.
                    foreach (Device shape in shapes.Where(x => x.ShapePlacementLevel == -1))
                    {
                        shape.ShapePlacementLevel = 3;
                    }

                    pa_circularargs.Add("-radius", $"{CoreRadius}%");
                    // DrawOrder is -1 for every device after the reset and OrderBy is stable, so
                    // the cores keep their list order around the circle. CircularPlacement also
                    // sets each core's ReferencePoint to the page center, which JoinPlace below
                    // relies on.
                    circular.Place(shapes.Where(x => x.ShapePlacementLevel == 1).OrderBy(z => z.DrawOrder), new Point(pagesize.Width / 2, pagesize.Height / 2), pagesize, pa_circularargs);
                    // Each level-2 device is lined up on a ray from the page center through its
                    // core, starting past the core. The default spacing applies because
                    // pa_rectangularargs is empty.
                    vector.JoinPlace(shapes.Where(x => x.ShapePlacementLevel == 2), shapes.Where(x => x.ShapePlacementLevel == 1), pagesize, pa_rectangularargs, "NeighborID", "ID");
                    pa_vectorargs["-width"] = "90%";
                    pa_vectorargs["-height"] = "90%";
                    // The remaining devices are spread evenly around a rectangle that covers 90%
                    // of the page width and height and is centered on the page.
                    rectangular.Place(shapes.Where(x => x.ShapePlacementLevel == 3), new Point(pagesize.Width/2,pagesize.Height/2), pagesize, pa_vectorargs);

                    foreach (Device x in shapes)
                    {
                        Console.WriteLine($"{x.dvcHostname}: {x.X} {x.Y}, {x.ShapePlacementLevel}");
                    }

                }
                else
                {
                    //all in a circle
                    foreach (Device shape in shapes)
                    {
                        // Every device, linked or not, goes on one ring of CoreRadius around the
                        // page center.
                        shape.ShapePlacementLevel = 2;
                    }
                    pa_circularargs["-radius"] = $"{CoreRadius}%";
                    circular.Place(shapes, new Point(pagesize.Width / 2, pagesize.Height / 2), pagesize, pa_circularargs);
                }
            }
        }

        /// <summary>
        /// A depth-first walk over neighbor links that returns the first level-1 device it reaches,
        /// or null. searchList is shared by all the recursive calls, so each device is expanded at
        /// most once and cycles end. The core returned is the first one in depth-first order, not
        /// necessarily the nearest. Linked IDs that are not found in allDevices are skipped.
        /// </summary>
        private Device SearchForConnectedCore(Device device, IEnumerable<Device> allDevices, List<Guid?> searchList)
        {
            // The device is marked as visited before its neighbors are followed, so a path leading
            // back to it stops there.
            searchList.Add((Guid)device.dvcID);
            foreach (Neighbor n in device.Neighbors.Where(x => x.neiRemoteDeviceID.HasValue))
            {
                if (!searchList.Contains(n.neiRemoteDeviceID))
                {
                    Device partner = allDevices.FirstOrDefault(x => x.dvcID == n.neiRemoteDeviceID);
                    // A core is returned before it is ever marked or expanded, so the walk never
                    // passes through one core to reach another.
                    if (partner != null && partner.ShapePlacementLevel == 1)
                    {
                        return partner;
                    }
                    else if (partner != null)
                    {
                        Device candidate = SearchForConnectedCore(partner, allDevices, searchList);
                        if (candidate != null)
                        {
                            return candidate;
                        }
                    }
                }
            }
            return null;
        }//end SearchForConnectedCore


    }
}
