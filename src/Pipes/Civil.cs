/*
 * Turns the polyline on each selected layer into a Civil 3D alignment with a surface profile, a
 * layout profile and a profile view. It then lays a pressure pipe network along the alignment from
 * the spreadsheet rows, and finally limits pipe slopes and adds a profile vertex at each pipe end.
 * CreatePressurePipes drives the whole run and reads from and writes to the static fields shared
 * by every method. Those fields are the target surface, the part-size lists, the part list and the
 * next view insertion point. SetSurface and SetPressureParts must run before CreatePipeNetwork,
 * because findPipe and findAccessory read the lists they fill.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Exception = System.Exception;
using Entity = Autodesk.AutoCAD.DatabaseServices.Entity;

namespace Pipes
{
    class Civil
    {
        /// <summary>
        /// Surface used both for the ground profile and as the network's reference surface; it
        /// stays Null until SetSurface finds the named surface.
        /// </summary>
        public static ObjectId surfaceReference = ObjectId.Null;
        /// <summary>
        /// Insertion point for the next profile view. It is static, so it keeps its last shifted
        /// value between runs when the point prompt is cancelled.
        /// </summary>
        public static Point3d profilePoint = new Point3d(0, 0, 0);

        /// <summary>
        /// Parsed once, when the class is first used, with the invariant culture, so a setting such
        /// as "0.5" reads the same on any machine locale.
        /// </summary>
        public static double distanceToSurface = Double.Parse(Properties.Settings.Default.cover, System.Globalization.CultureInfo.InvariantCulture);
        public static double arcia = Double.Parse(Properties.Settings.Default.arcia, System.Globalization.CultureInfo.InvariantCulture);
        public static double maxSlope = Double.Parse(Properties.Settings.Default.maxSlope, System.Globalization.CultureInfo.InvariantCulture);


        /// <summary>
        /// Part sizes from the catalog, filled by SetPressureParts; pressurePipe holds the segment
        /// domain and each other list holds one fitting or appurtenance type.
        /// </summary>
        public static List<PressurePartSize> pressurePipe;
        public static List<PressurePartSize> reducer;
        public static List<PressurePartSize> elbow;
        public static List<PressurePartSize> tee;
        public static List<PressurePartSize> wye;
        public static List<PressurePartSize> cross;
        public static List<PressurePartSize> cap;
        public static List<PressurePartSize> coupling;
        public static List<PressurePartSize> plug;
        public static List<PressurePartSize> valve;
        public static List<PressurePartSize> pump;
        public static List<PressurePartSize> hydrant;
        public static List<PressurePartSize> fitting;
        /// <summary>
        /// Id of the pressure part list named in settings; CreatePipeNetwork assigns it to every
        /// new network.
        /// </summary>
        public static ObjectId pressurePartList;

        /// <summary>
        /// Entry point: asks for the profile view location, loads the surface and part sizes, then
        /// for each selected layer name builds the alignment, profiles, view and network in that
        /// order, since each step needs the ids the previous one produced.
        /// </summary>
        public static void CreatePressurePipes()
        {
            Balloon balloon = new Balloon();

            Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;

            balloon.StatusBarBalloon2lines("Vista de Perfil", "Seleccione el punto donde desea insertar las vistas de perfil");
            PromptPointResult ppr = ed.GetPoint("Select point");
            // On cancel the previous profilePoint is kept and the balloon stays open.
            if (ppr.Status == PromptStatus.OK)
            {
                balloon.CloseBarBalloon();
                profilePoint = ppr.Value;
            }

            // Both setup calls show their own message and let the run continue, so later steps may
            // work with a Null surface or null part lists.
            try
            {
                SetSurface();
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message, "SetSurface");
            }
            try
            {
                SetPressureParts();
            }
            catch(Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message, "SetPressureParts");
            }

            // A layer with no matching polyline is skipped without any message.
            foreach (string name in pelnonixMenu.selectAligNames)
            {
                List<Entity> polylines = GetPolylinesOnLayer(name);
                if (polylines == null || polylines.Count == 0)
                {
                    continue;
                }
                // Only the first polyline found is converted, and it is erased once the alignment
                // exists; no curves are inserted between tangents.
                PolylineOptions plineOps = new PolylineOptions();
                plineOps.AddCurvesBetweenTangents = false;
                plineOps.EraseExistingEntities = true;
                plineOps.PlineId = polylines[0].ObjectId;


                // The document is locked because the command writes to the drawing from outside
                // the command context; any exception in the steps below aborts only this
                // alignment.
                using (Application.DocumentManager.MdiActiveDocument.LockDocument())
                {
                    try
                    {

                        ObjectId alignID = Alignment.Create(CivilApplication.ActiveDocument, plineOps, name, Properties.Settings.Default.alignSite, Properties.Settings.Default.alignLayer, Properties.Settings.Default.alignStyle, Properties.Settings.Default.alignLabel);
                        ObjectId surfaceProfileId = Profile.CreateFromSurface("Surface", alignID, surfaceReference, StylesOpt.GetLayerIdFromName(Properties.Settings.Default.profileSurfaceLayer), StylesOpt.GetProfileStylesByName(Properties.Settings.Default.profileSurfaceStyle), StylesOpt.GetProfileLabelsByName(Properties.Settings.Default.profileSurfaceLabel));
                        ObjectId profViewId = ProfileView.Create(alignID, profilePoint, "PV-" + name, StylesOpt.GetProfileViewBandsStyleByName(Properties.Settings.Default.profileViewBand), StylesOpt.GetProfileViewStyleByName(Properties.Settings.Default.profileViewStyle));
                        // Each view is placed 250 units below the previous one, so views for
                        // successive layers stack downward from the picked point.
                        profilePoint = new Point3d(profilePoint.X, profilePoint.Y - 250, profilePoint.Z);

                        ed.Regen();
                        ed.UpdateScreen();
                        MyClass.AlignCollection align = new MyClass.AlignCollection();
                        align.name = name;
                        align.alignID = alignID;
                        align.profViewID = profViewId;
                        align.surfaceProfileId = surfaceProfileId;
                        // The layout profile is created empty here; fixSlopeAndCreateProfileView
                        // later fills it with PVIs taken from the pipe ends.
                        align.rasanteId = CreateProfileRansate(alignID);
                        pelnonixMenu.myAligns.Add(align);

                        // The network must exist before slope fixing, which walks the pipes this
                        // call created.
                        PressurePipeNetwork network = CreatePipeNetwork(name, align); 
                        fixSlopeAndCreateProfileView(network, align);

                    }
                    catch (Exception ex)
                    {
                        System.Windows.MessageBox.Show(ex.Message, "Bananas");
                    }

                }              

            }
            balloon.StatusBarBalloon("La importación está terminada");
        }

        /// <summary>
        /// Creates an empty layout profile named "Rasante" on the alignment with layer, style and
        /// label from settings; on failure it shows the error and returns ObjectId.Null.
        /// </summary>
        public static ObjectId CreateProfileRansate(ObjectId alignId)
        {
            ObjectId profileRasanteId = ObjectId.Null;
            try
            {
                profileRasanteId = Profile.CreateByLayout("Rasante", alignId, StylesOpt.GetLayerIdFromName(Properties.Settings.Default.profileRasanteLayer), StylesOpt.GetProfileStylesByName(Properties.Settings.Default.profileRasanteStyle), StylesOpt.GetProfileLabelsByName(Properties.Settings.Default.profileRasanteLabel));
            }
            catch(Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message, "CreateProfileRansate");
            }
            return profileRasanteId;
        }

        /// <summary>
        /// Looks up the surface named in settings and stores it in surfaceReference; on failure the
        /// previous value is kept.
        /// </summary>
        public static void SetSurface()
        {
            try
            {
                surfaceReference = StylesOpt.getSurfaceIdByName(Properties.Settings.Default.surfaceRef);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message, "SetSurface");
            }
        }

        /// <summary>
        /// Resolves the catalog named in settings and reads its part sizes into the static lists,
        /// segments first and then one list per part type.
        /// </summary>
        public static void SetPressureParts()
        {
            pressurePartList = StylesOpt.GetCatalogByName(Properties.Settings.Default.catalog);
            using (var tr = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                try
                {
                    var PressurePartsList = (PressurePartList)tr.GetObject(pressurePartList, OpenMode.ForRead);

                    // GetParts results are cast to List; if any call or cast throws, the lists
                    // after it stay as they were and nothing is committed.
                    pressurePipe = (List<PressurePartSize>)PressurePartsList.GetParts(Autodesk.Civil.DatabaseServices.PressurePartDomainType.Segment);
                    reducer = (List<PressurePartSize>)PressurePartsList.GetParts(Autodesk.Civil.DatabaseServices.PressurePartType.Reducer);
                    elbow = (List<PressurePartSize>)PressurePartsList.GetParts(Autodesk.Civil.DatabaseServices.PressurePartType.Elbow);
                    tee = (List<PressurePartSize>)PressurePartsList.GetParts(Autodesk.Civil.DatabaseServices.PressurePartType.Tee);
                    wye = (List<PressurePartSize>)PressurePartsList.GetParts(Autodesk.Civil.DatabaseServices.PressurePartType.Wye);
                    cross = (List<PressurePartSize>)PressurePartsList.GetParts(Autodesk.Civil.DatabaseServices.PressurePartType.Cross);
                    cap = (List<PressurePartSize>)PressurePartsList.GetParts(Autodesk.Civil.DatabaseServices.PressurePartType.Cap);
                    coupling = (List<PressurePartSize>)PressurePartsList.GetParts(Autodesk.Civil.DatabaseServices.PressurePartType.Coupling);
                    plug = (List<PressurePartSize>)PressurePartsList.GetParts(Autodesk.Civil.DatabaseServices.PressurePartType.Plug);
                    valve = (List<PressurePartSize>)PressurePartsList.GetParts(Autodesk.Civil.DatabaseServices.PressurePartType.ValveStandAlone);
                    pump = (List<PressurePartSize>)PressurePartsList.GetParts(Autodesk.Civil.DatabaseServices.PressurePartType.PumpStandAlone);
                    hydrant = (List<PressurePartSize>)PressurePartsList.GetParts(Autodesk.Civil.DatabaseServices.PressurePartType.HydrantStandAlone);
                    tr.Commit();
                } 
                catch(Exception ex)
                {
                    System.Windows.MessageBox.Show(ex.Message, "SetPressureParts");
                }
            }
        }

        /// <summary>
        /// Uses reflection to call the first non-public static method that GetMethods returns for
        /// StylesRootPressurePipesExtension, passing the styles root, and returns the result as a
        /// style collection.
        /// </summary>
        public static StyleCollectionBase GetPressurePartsListsExt(StylesRoot styles)
        {
            Type type = typeof(StylesRootPressurePipesExtension);
            var methods = type.GetMethods(BindingFlags.NonPublic | BindingFlags.Static);
            return methods[0].Invoke(null, new object[] { styles }) as StyleCollectionBase;
        }

        

        /// <summary>
        /// Creates a network named after the alignment and walks each spreadsheet row for that
        /// alignment in PkStart order. Each row is cut into straight pipes of at most 6 stations,
        /// and the cut stops early at the next accessory station. Every pipe lies below the ground
        /// profile and is chained to the previous part.
        /// </summary>
        public static PressurePipeNetwork CreatePipeNetwork(string pipeName, MyClass.AlignCollection align)
        {
            CivilDocument doc = CivilApplication.ActiveDocument;
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;

            using (var tr = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                var alignment = tr.GetObject(align.alignID, OpenMode.ForRead) as Alignment;
                // The network references the alignment, surface and part list so its parts can be
                // sized and drawn against them.
                var pressurePipeNetworkId = Autodesk.Civil.DatabaseServices.PressurePipeNetwork.Create(db, pipeName);
                var pressurePipeNetwork = tr.GetObject(pressurePipeNetworkId, OpenMode.ForWrite) as PressurePipeNetwork;
                pressurePipeNetwork.ReferenceAlignmentId = align.alignID;
                pressurePipeNetwork.ReferenceSurfaceId = surfaceReference;
                pressurePipeNetwork.PartsListId = pressurePartList;

                ProfileView pView = tr.GetObject(align.profViewID, OpenMode.ForWrite) as ProfileView;

                Profile surfaceProfile = tr.GetObject(align.surfaceProfileId, OpenMode.ForWrite) as Profile;

                // Cover depth is a real depth, not scaled by the view's vertical exaggeration; with
                // cover 1.2 the pipe sits 1.2 units below the ground profile.
                double upPipe = distanceToSurface;

                pView.UpgradeOpen();

                ProgressMeter meter = new ProgressMeter();
                // One meter step per 6 stations of alignment; an alignment from 0 to 120 gives 20
                // steps.
                meter.SetLimit(Convert.ToInt32( (alignment.EndingStation - alignment.StartingStation)/6));
                meter.Start(pipeName);
                // Rows are matched by alignment name and sorted by PkStart, so their order in the
                // spreadsheet does not matter.
                List<MyClass.ExcelDataPipes> structsInfo = pelnonixMenu.excelInfo.Where(data => data.Alig == pipeName).ToList();
                structsInfo = structsInfo.OrderBy(data => data.PkStart).ToList();
                // Each row is handled on its own: lastPressurePart and lastAccessory reset, so
                // pipes from different rows are not connected to each other.
                for (int pipeNumber = 0; pipeNumber < structsInfo.Count; pipeNumber++)
                {

                    MyClass.ExcelDataPipes structInfo = structsInfo[pipeNumber];
                    bool finished = false;
                    double startPoint = structInfo.PkStart;

                    // A row whose diameter matches no pipe size in the catalog produces no pipes.
                    PressurePartSize pressurePartsSize = findPipe(structInfo.Diameter);
                    if (pressurePartsSize == null)
                    {
                        
                        continue;
                    }
                    // The catalog size is divided by 1000, so a size of 110 lowers the pipe by a
                    // further 0.11.
                    double pressurePartDiam = (double)pressurePartsSize.GetProperty(Autodesk.Civil.DatabaseServices.PressurePartContextType.Size) / 1000;
                    // Accessories are filtered once per row by branch and first diameter; the
                    // window query below narrows them by station.
                    List<MyClass.ExcelDataAccessories> accessoriesList = pelnonixMenu.accessoriesInfo.Where(data => data.ramal == pipeName && data.diameter1 == structInfo.Diameter).ToList();

                    ObjectId lastPressurePart = ObjectId.Null;
                    MyClass.ExcelDataAccessories lastAccessory = null;
                    // Each pass lays one pipe from startPoint to the chosen end station and moves
                    // startPoint forward.
                    while (!finished)
                    {

                        meter.MeterProgress();

                        // Window is (startPoint, startPoint + 6]; an accessory exactly at
                        // startPoint is excluded, so the accessory that ended the previous pipe is
                        // not picked again.
                        List<MyClass.ExcelDataAccessories> accessories = accessoriesList.Where(data => data.ramal == pipeName && data.diameter1 == structInfo.Diameter && data.pk > startPoint && data.pk <= startPoint + 6).OrderBy(data => data.pk).ToList();

                        try
                        {
                            
                            double x = 0;
                            double y = 0;
                            double z = 0;
                            // Offset 0 places the point on the alignment centreline at this
                            // station.
                            alignment.PointLocation(startPoint, 0, ref x, ref y);
                            z = surfaceProfile.ElevationAt(startPoint);
                            // Elevation is ground minus cover minus diameter; with ground 500,
                            // cover 1.2 and diameter 0.11 the point is at 498.69.
                            z = z - upPipe - pressurePartDiam;
                            Point3d startPoint3d = new Point3d(x, y, z);

                            // An accessory that ended the previous pipe is inserted at this pipe's
                            // start, connected by its primary point to that previous pipe, and
                            // becomes the part the new pipe connects to.
                            if (lastAccessory != null)
                            {
                                Autodesk.Civil.DatabaseServices.Styles.PressurePartSize accessoriesSize = findAccessory(lastAccessory);
                                if (accessoriesSize != null)
                                {

                                    ObjectId AccessoryPartId = ObjectId.Null;

                                    if (accessoriesSize.Domain.ToString() == "Fitting")
                                    {
                                        //creamos ahora el accesorio
                                        AccessoryPartId = pressurePipeNetwork.AddFitting(startPoint3d, accessoriesSize);

                                    }
                                    else if (accessoriesSize.Domain.ToString() == "Appurtenance")
                                    {
                                        AccessoryPartId = pressurePipeNetwork.AddAppurtenance(startPoint3d, accessoriesSize);
                                    }


                                    if (AccessoryPartId != ObjectId.Null)
                                    {
                                        var appurtPart = tr.GetObject(AccessoryPartId, OpenMode.ForWrite) as PressurePart;
                                        // Connected only when the previous pipe was created.
                                        if (lastPressurePart != ObjectId.Null)
                                        {
                                            appurtPart.ConnectToPipe(PressurePipeConnectionPointType.Primary, lastPressurePart);
                                        }
                                        lastPressurePart = AccessoryPartId;
                                    }
                                }
                            }
                            // Cleared so an accessory is placed at most once, even when the next
                            // window has none.
                            lastAccessory = null;

                            double x2 = 0, y2 = 0;
                            double z2 = 0;
                            double endPoint = 0;
                            // End station choice in order: the nearest accessory in the window,
                            // then the alignment end, then the row's PkEnd, else 6 stations on.
                            // With start 12, PkEnd 15 and no accessory, the pipe runs 12 to 15.
                            if (accessories.Count > 0)
                            {
                                lastAccessory = accessories[0];
                                endPoint = accessories[0].pk;
                                alignment.PointLocation(accessories[0].pk, 0, ref x2, ref y2);
                            } else
                            {
                                // The alignment end is checked before PkEnd, so a row running past
                                // the alignment is cut at the alignment end.
                                if (startPoint + 6 > alignment.EndingStation)
                                {
                                    endPoint = alignment.EndingStation;
                                    alignment.PointLocation(alignment.EndingStation, 0, ref x2, ref y2);
                                }
                                else if (startPoint + 6 > structInfo.PkEnd)
                                {
                                    endPoint = structInfo.PkEnd;
                                    alignment.PointLocation(structInfo.PkEnd, 0, ref x2, ref y2);
                                }
                                else
                                {
                                    endPoint = startPoint + 6;
                                    alignment.PointLocation(startPoint + 6, 0, ref x2, ref y2);
                                }
                                
                            }
                            z2 = surfaceProfile.ElevationAt(endPoint);
                            z2 = z2 - upPipe - pressurePartDiam;
                            Point3d endPoint3d = new Point3d(x2, y2, z2);
                            Curve3d curve = new LineSegment3d(startPoint3d, endPoint3d);

                            // The pipe is a straight 3D segment, so between its ends it does not
                            // follow the ground.
                            ObjectId pressurePipe3d = pressurePipeNetwork.AddLinePipe(curve, pressurePartsSize);
                            
                            var pressurePipe = tr.GetObject(pressurePipe3d, OpenMode.ForWrite) as PressurePipe;
                            // The first pipe of a row has nothing to connect to; every later pipe
                            // connects its start to the last part placed.
                            if (lastPressurePart != ObjectId.Null)
                            {
                                pressurePipe.ConnectToPipe(PressurePipeConnectionPointType.Start, lastPressurePart);
                            }
                            lastPressurePart = pressurePipe3d;

                        }
                        catch(Exception ex)
                        {
                            // The next part is not connected across the missing segment, and only
                            // an accessory that ends this pass is placed at the next start.
                            lastPressurePart = ObjectId.Null;
                            lastAccessory = accessories.Count > 0 ? accessories[0] : null;
                            ed.WriteMessage("\n" + pipeName + " " + startPoint + ": " + ex.Message);
                        }

                        // A failed segment is skipped with a message on the command line and the
                        // loop still advances, so no pass is retried. The next start is the
                        // accessory station when one ended the pipe, otherwise 6 stations on.
                        if (accessories.Count > 0)
                        {
                            startPoint = accessories[0].pk;
                        } else
                        {
                            startPoint = startPoint + 6;
                        }

                        // Stops once past the alignment end or at or beyond PkEnd; with start 0
                        // and PkEnd 15 the passes start at 0, 6 and 12.
                        if (startPoint > alignment.EndingStation || startPoint >= structInfo.PkEnd)
                        {
                            finished = true;
                        }
                    }
                }
                meter.Stop();

                
                tr.Commit();
                return pressurePipeNetwork;
            }
        }

        /// <summary>
        /// Maps the spreadsheet type to a catalog list: "codo" to elbows, "derivación" to tees,
        /// "reducción" or "ampliación" to reducers, case-insensitive. It returns the first size
        /// whose run diameter matches, or null for any other type or when no size matches.
        /// </summary>
        public static PressurePartSize findAccessory(MyClass.ExcelDataAccessories accessoryInfo)
        {
            List<PressurePartSize> list = new List<PressurePartSize>();

            if (accessoryInfo.type.ToLower() == "codo")
            {
                list = elbow;

            }
            else if (accessoryInfo.type.ToLower() == "derivación")
            {
                list = tee;

            }
            else if (accessoryInfo.type.ToLower() == "reducción" || accessoryInfo.type.ToLower() == "ampliación")
            {
                list = reducer;

            }
            else { 
                return null;
            }

            foreach (PressurePartSize accessory in list)
            {
                // Compared as text, so a run diameter of 110 matches a diameter1 of 110 only when
                // both print the same string.
                if (accessory.GetProperty(Autodesk.Civil.DatabaseServices.PressurePartContextType.RunDiameter).ToString() == accessoryInfo.diameter1.ToString())
                {
                    return accessory;
                }

            }

            return null;
        }

        /// <summary>
        /// Walks the network's pipes in the order GetPipeIds returns. It snaps each start that meets
        /// the previous end in plan to that end and brings ends that exceed the slope limit to it.
        /// It adds each pipe to the profile view and adds a PVI under each pipe end to the layout
        /// profile.
        /// </summary>
        public static void fixSlopeAndCreateProfileView(PressurePipeNetwork network, MyClass.AlignCollection align)
        {
            using (var tr = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {

                var alignment = tr.GetObject(align.alignID, OpenMode.ForRead) as Alignment;
                ProfileView pView = tr.GetObject(align.profViewID, OpenMode.ForWrite) as ProfileView;

                Profile surfaceProfile = tr.GetObject(align.surfaceProfileId, OpenMode.ForWrite) as Profile;
                Profile rasante = tr.GetObject(align.rasanteId, OpenMode.ForWrite) as Profile;

                // Cover and arcia are real depths, not scaled by the vertical exaggeration.
                double upPipe = distanceToSurface;
                double upArcia = arcia;

                pView.UpgradeOpen();

                // PVIs are added straight to the layout profile created by CreateProfileRansate.
                ProfilePVICollection pvis = rasante.PVIs;

                var pipeIds = network.GetPipeIds();

                // The maxSlope setting is a percentage; 5 becomes 0.05.
                double slopeLimit = maxSlope / 100;

                ProgressMeter meter = new ProgressMeter();
                meter.SetLimit(Convert.ToInt32(pipeIds.Count));
                meter.Start();
                for (int i = 0; i < pipeIds.Count; i++)
                {
                    meter.MeterProgress();
                    PressurePipe pp = tr.GetObject(pipeIds[i], OpenMode.ForWrite) as PressurePipe;
                    // A start that lies in plan on the previous pipe's end is moved to that end, so
                    // an end moved on one pipe carries into the next pipe's start.
                    if (i > 0)
                    {
                        PressurePipe ppAnterior = tr.GetObject(pipeIds[i - 1], OpenMode.ForWrite) as PressurePipe;
                        if (new Point2d(ppAnterior.EndPoint.X, ppAnterior.EndPoint.Y).IsEqualTo(new Point2d(pp.StartPoint.X, pp.StartPoint.Y)))
                        {
                            pp.StartPoint = ppAnterior.EndPoint;
                        }
                    }
                    // The comparison uses absolute values, so the sign of slopeLimit left
                    // over from an earlier pipe does not affect which pipes are changed.
                    if (Math.Abs(pp.Slope) > Math.Abs(slopeLimit))
                    {
                        slopeLimit = Math.Abs(slopeLimit);
                        if (pp.Slope < 0)
                        {
                            slopeLimit *= -1;
                        }
                        // The new end elevation is the start elevation plus the signed limit
                        // times the centre-to-centre length. With start 100, length 6 and positive
                        // slope at limit 0.05, the end becomes 100.3.
                        double deltaZ = pp.StartElevation + slopeLimit * pp.Length3DCenterToCenter;
                        Point3d tmppoint = pp.EndPoint;
                        pp.EndPoint = new Point3d(tmppoint.X, tmppoint.Y, deltaZ);
                    }
                    // The pipe is added to the profile view after its end may have moved, so the
                    // view shows the adjusted pipe.
                    pp.AddToProfileView(align.profViewID);
                    try
                    {
                        // PVI at the pipe's end station, placed below the pipe end by the arcia
                        // depth plus the outer diameter; a failure to add a PVI is written on the
                        // command line.
                        pvis.AddPVI(pp.EndStation, pp.EndElevation - upArcia - pp.OuterDiameter);
                    }
                    catch (Exception ex)
                    {
                        Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage("\n" + align.name + " PVI: " + ex.Message);
                    }
                }
                meter.Stop();

                tr.Commit();
            }
        }

        /// <summary>
        /// Returns the first catalog pipe whose Size equals the diameter, or null; the comparison
        /// is exact on doubles, so 110 and 110.0 match but 110.5 does not match 110.
        /// </summary>
        public static PressurePartSize findPipe(double diameter)
        {
            foreach (PressurePartSize partSize in pressurePipe)
            {
                double size = (double)partSize.GetProperty(Autodesk.Civil.DatabaseServices.PressurePartContextType.Size);
                if (size == diameter)
                {
                    return partSize;
                }
            }
            return null;
        }

        /// <summary>
        /// Selects polylines on the given layer whose entity type is any of the four DXF names. It
        /// returns a list with at most one entity, or null when nothing matches. Selection errors
        /// are shown and leave an empty list.
        /// </summary>
        public static List<Entity> GetPolylinesOnLayer(string layerName) // Search and fill a list for the curve selected in a specific layer
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            TypedValue[] tvs = null;

            using (var tr = db.TransactionManager.StartTransaction())
            {
                using (Application.DocumentManager.MdiActiveDocument.LockDocument())
                {

                    List<Entity> polylines = new List<Entity>();
                    try
                    {
                        // The filter reads as layer AND (one of the four types); the nesting of
                        // the operator pairs must stay balanced or the selection fails.
                        tvs = new TypedValue[] {
                            new TypedValue(Convert.ToInt32(DxfCode.Operator), "<and"),
                            new TypedValue(Convert.ToInt32(DxfCode.LayerName), layerName), //pon esta si quieres limitarlo a una capa
                            new TypedValue(Convert.ToInt32(DxfCode.Operator), "<or"),
                            new TypedValue(Convert.ToInt32(DxfCode.Start), "POLYLINE"),
                            new TypedValue(Convert.ToInt32(DxfCode.Start), "LWPOLYLINE"),
                            new TypedValue(Convert.ToInt32(DxfCode.Start), "POLYLINE2D"),
                            new TypedValue(Convert.ToInt32(DxfCode.Start), "POLYLINE3D"),
                            new TypedValue(Convert.ToInt32(DxfCode.Operator), "or>"),
                            new TypedValue(Convert.ToInt32(DxfCode.Operator), "and>")

                        };
                        // FillListOfEntities returns null when nothing matches, and that null is
                        // passed on to the caller.
                        polylines = FillListOfEntities(tvs, tr, ed);

                        tr.Commit();
                    }
                    catch (Exception ex)
                    {
                        System.Windows.MessageBox.Show(ex.Message, "GetPolylinesOnLayer");
                    }

                    return polylines;
                }
            }
        }
        /// <summary>
        /// Runs SelectAll with the filter and opens the matches in the caller's transaction; it
        /// returns null unless the prompt status is OK.
        /// </summary>
        private static List<Entity> FillListOfEntities(TypedValue[] tvs, Transaction tr, Editor ed)
        {
            SelectionFilter filter = new SelectionFilter(tvs);
            PromptSelectionResult prompt = ed.SelectAll(filter);
            if (prompt.Status != PromptStatus.OK)
                return null;
            List<Entity> entities = new List<Entity>();
            // The break keeps only the first selected entity, which matches the caller's use of
            // polylines[0].
            foreach (ObjectId id in prompt.Value.GetObjectIds())
            {
                Entity ent = tr.GetObject(id, OpenMode.ForRead) as Entity;
                entities.Add(ent);
                break;
            }
            return entities;
        }

        /// <summary>
        /// Returns the ids of model space objects whose class is exactly Polyline; the HashSet
        /// compares RXClass objects, so subclasses and 2D or 3D polylines are not included.
        /// </summary>
        public static IList<ObjectId> GetIdsByType()
        {
            Func<Type, RXClass> getClass = RXObject.GetClass;

            var acceptableTypes = new HashSet<RXClass> { // sólo hago que seleccione/filtre polylines
            getClass(typeof(Polyline)),
            };

            Document adoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            using (var tr = adoc.TransactionManager.StartOpenCloseTransaction())
            {
                var btr = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(adoc.Database), OpenMode.ForRead);
                // Uses ObjectClass on each id, so the filter does not open any entity, and an
                // open-close transaction is enough.
                var ids = btr
                    .Cast<ObjectId>()
                    .Where(id => acceptableTypes.Contains(id.ObjectClass))
                    .ToList();
                tr.Commit();
                return ids;
            }
        }
    }
}
