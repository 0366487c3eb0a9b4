/*
 * Keeps the coding screen of one project: codingCtx holds its codings in segment order, segment
 * indexes the one shown, and codingImagesCtx holds the image records that SetContext filters per
 * coding. Within this class segment changes only in MoveTo, which calls SetContext and then syncs
 * SegmentCurrent and SelectedSegment. Next and Previous save through CrudHelper.SaveRemappedCoding
 * before moving; a typed number or a list pick moves without saving. Nothing here fills codingCtx,
 * codingImagesCtx or projPath, and SaveCoding indexes Segments, so these must be set and
 * PopulateGridSegData called before the commands run.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using priveTia.DTO;
using priveTia.Helper;

namespace priveTia.ViewModels
{
    /**
     * <summary>
     *
     * Coding Page View Model
     *
     * <para>
     *
     * Shows one 100 m segment of a project at a time: its photos and its road attributes as screen
     * values, which CrudHelper.SaveRemappedCoding turns back into stored codes.
     *
     *</para>
     *</summary>
     */
    public partial class CodingPageViewModel : ViewModelBase
    {
        /// <summary>
        /// Index of the current coding in codingCtx.
        /// </summary>
        public int segment;
        public int projectId;
        public Project currentProject;
        /// <summary>
        /// Root of the camera folders: an image of Type 2 named a.jpg is read from projPath/CAM
        /// 2/a.jpg. A null projPath counts as empty, so the path then resolves relative to the
        /// working directory.
        /// </summary>
        public string projPath;
        /// <summary>
        /// One coding per segment; index i is segment number i + 1 in SegmentCurrent and in the
        /// segment list.
        /// </summary>
        public List<Coding> codingCtx = new();
        /// <summary>
        /// Image records of every coding of the project; SetContext keeps only those whose CodingId
        /// equals codingId.
        /// </summary>
        public List<CodingImage> codingImagesCtx = new();
        /// <summary>
        /// CodingId of the shown coding, copied by SetContext before it builds Photos, because the
        /// photo filter compares against it.
        /// </summary>
        public int? codingId;

        /// <summary>
        /// Number of the current segment, from 1; typing one and going there moves to it.
        /// </summary>
        [ObservableProperty] private int segmentCurrent;
        [ObservableProperty] private int selectedTab;
        [ObservableProperty] private Stretch imageStretch;
        [ObservableProperty] private ObservableCollection<CodingPhoto> photos = new();
        /// <summary>
        /// Built by PopulateGridSegData with one row per coding at the same index, so
        /// Segments[segment] is the current row.
        /// </summary>
        [ObservableProperty] private ObservableCollection<SegmentRow> segments = new();

        /// <summary>
        /// Index of the segment picked in the segment list; picking one moves there.
        /// </summary>
        [ObservableProperty] private int selectedSegment;

        // Screen values: indexes of the fields' lists (int?) and check boxes (bool?).
        [ObservableProperty] private int? carriageWay;
        [ObservableProperty] private int? upgradeCost;
        [ObservableProperty] private int? motorcycleFlow;
        [ObservableProperty] private int? bicycleFlow;
        [ObservableProperty] private int? pedestrianRoadFlow;
        [ObservableProperty] private int? pedestrianDriverFlow;
        [ObservableProperty] private int? pedestrianPassengerFlow;
        [ObservableProperty] private int? soilDriver;
        [ObservableProperty] private int? soilPassenger;
        [ObservableProperty] private int? areaType;
        [ObservableProperty] private int? carSpeedLimit;
        [ObservableProperty] private int? motorcycleSpeedLimit;
        [ObservableProperty] private int? truckSpeedLimit;
        [ObservableProperty] private bool? differentialSpeed;
        [ObservableProperty] private int? medianType;
        [ObservableProperty] private bool? soundMiddle;
        [ObservableProperty] private int? intersectionQuality;
        [ObservableProperty] private int? severityDistanceDriver;
        [ObservableProperty] private int? severityObjectDriver;
        [ObservableProperty] private int? severityDistancePassenger;
        [ObservableProperty] private int? severityObjectPassenger;
        [ObservableProperty] private bool? soundLandUse;
        [ObservableProperty] private int? landUseWidthDriver;
        [ObservableProperty] private int? landUseWidthPassenger;
        [ObservableProperty] private int? intersectionType;
        [ObservableProperty] private bool? intersectionChanneling;
        [ObservableProperty] private int? trafficVolumeTransversal;
        [ObservableProperty] private int? propertyAccess;
        [ObservableProperty] private int? laneNumber;
        [ObservableProperty] private int? laneWidth;
        [ObservableProperty] private int? curvature;
        [ObservableProperty] private int? curvatureQuality;
        [ObservableProperty] private int? incline;
        [ObservableProperty] private int? roadQuality;
        [ObservableProperty] private int? skidResistance;
        [ObservableProperty] private bool? delineation;
        [ObservableProperty] private bool? publicLighthing;
        [ObservableProperty] private int? pedCrossInspected;
        [ObservableProperty] private int? crossingQuality;
        [ObservableProperty] private int? pedCrossTransversal;
        [ObservableProperty] private bool? pedChanneling;
        [ObservableProperty] private bool? speedControl;
        [ObservableProperty] private int? vehicleParking;
        [ObservableProperty] private int? sideWalkDriver;
        [ObservableProperty] private int? sideWalkPassenger;
        [ObservableProperty] private bool? marginRoad;
        [ObservableProperty] private int? infraMotorcycle;
        [ObservableProperty] private int? infraBicycle;
        [ObservableProperty] private int? roadWork;
        [ObservableProperty] private int? visibilityDistance;
        [ObservableProperty] private int? schoolWarn;
        [ObservableProperty] private int? schoolSupervisor;

        /// <summary>
        /// Shows the current coding: each stored code as its screen value, the reverse of
        /// CrudHelper.SaveRemappedCoding, and the coding's photos.
        /// </summary>
        public void SetContext()
        {
            // Throws when segment lies outside codingCtx; MoveTo checks the range before calling.
            var c = codingCtx[segment];
            codingId = c.CodingId;

            CarriageWay = CrudHelper.MapCoding("CarriageWay", c.CarriageWay);
            UpgradeCost = CrudHelper.MapCoding("UpgradeCost", c.UpgradeCost);
            // Five flow fields share the ObservedFlow table, so one stored code gives the same
            // list entry in each of them.
            MotorcycleFlow = CrudHelper.MapCoding("ObservedFlow", c.MotorcycleObserveredFlow);
            BicycleFlow = CrudHelper.MapCoding("ObservedFlow", c.BicycleObservedFlow);
            PedestrianRoadFlow = CrudHelper.MapCoding("ObservedFlow", c.PedestrianObservedFlow);
            PedestrianDriverFlow = CrudHelper.MapCoding("ObservedFlow", c.PedestrianObservedAlongRoadDriver);
            PedestrianPassengerFlow = CrudHelper.MapCoding("ObservedFlow", c.PedestrianObservedAlongRoadPassenger);
            SoilDriver = CrudHelper.MapCoding("SoilUse", c.LandUseDrivers);
            SoilPassenger = CrudHelper.MapCoding("SoilUse", c.LandUsePassenger);
            AreaType = CrudHelper.MapCoding("AreaType", c.AreaType);
            CarSpeedLimit = CrudHelper.MapCoding("SpeedLimit", c.SpeedLimit);
            MotorcycleSpeedLimit = CrudHelper.MapCoding("SpeedLimit", c.MotorcycleSpeedLimit);
            TruckSpeedLimit = CrudHelper.MapCoding("SpeedLimit", c.TruckSpeedLimit);
            // Only this check box keeps a null code as null, leaving it unset; otherwise 2 is
            // checked and any other code unchecked.
            DifferentialSpeed = c.DifferentialSpeeds == null ? null : c.DifferentialSpeeds == 2;
            MedianType = CrudHelper.MapCoding("MedianType", c.MedianType);
            // A null code compares unequal to 2 here, so an uncoded segment shows this box, and
            // the others like it, unchecked.
            SoundMiddle = c.CentrelineRumbleStrips == 2;
            // Fields without a table store codes from 1 while the lists count from 0: a stored 3
            // shows as index 2, and a null code stays null.
            IntersectionQuality = c.IntersectionQuality - 1;
            SeverityDistanceDriver = c.RoadsideSeverityDriversSideDistance - 1;
            SeverityObjectDriver = CrudHelper.MapCoding("RoadsideSeverityObject", c.RoadsideSeverityDriversSideObject);
            SeverityDistancePassenger = c.RoadsideSeverityPassengerSideDistance - 1;
            SeverityObjectPassenger = CrudHelper.MapCoding("RoadsideSeverityObject", c.RoadsideSeverityPassengerSideObject);
            SoundLandUse = c.ShoulderRumbleStrips == 2;
            // The LandUseWidth fields take each side's paved shoulder code through the
            // PavedShoulder table.
            LandUseWidthDriver = CrudHelper.MapCoding("PavedShoulder", c.PavedShoulderDriversSide);
            LandUseWidthPassenger = CrudHelper.MapCoding("PavedShoulder", c.PavedShoulderPassengerSide);
            IntersectionType = CrudHelper.MapCoding("IntersectionType", c.IntersectionType);
            IntersectionChanneling = c.IntersectionChannelisation == 2;
            TrafficVolumeTransversal = c.IntersectingRoadVolume - 1;
            PropertyAccess = CrudHelper.MapCoding("PropertyAccessPoints", c.PropertyAccessPoints);
            LaneNumber = CrudHelper.MapCoding("NumberLanes", c.NumberLanes);
            LaneWidth = CrudHelper.MapCoding("LaneWidth", c.LaneWidth);
            Curvature = c.Curvature - 1;
            CurvatureQuality = c.QualityCurve - 1;
            Incline = CrudHelper.MapCoding("Grade", c.Grade);
            RoadQuality = c.RoadCondition - 1;
            SkidResistance = CrudHelper.MapCoding("SkidResistanceGrip", c.SkidResistanceGrip);
            // Stored the other way round from the other check boxes: 1 is checked.
            Delineation = c.Delineation == 1;
            PublicLighthing = c.StreetLighting == 2;
            PedCrossInspected = CrudHelper.MapCoding("PedestrianCrossing", c.PedestrianCrossingInspectedRoad);
            CrossingQuality = c.PedestrianCrossingQuality - 1;
            PedCrossTransversal = CrudHelper.MapCoding("PedestrianCrossing", c.PedestrianCrossingFacilitiesSideRoad);
            PedChanneling = c.PedestrianFencing == 2;
            SpeedControl = c.SpeedManagementTrafficCalming == 2;
            VehicleParking = c.VehicleParking - 1;
            SideWalkDriver = CrudHelper.MapCoding("Sidewalk", c.SidewalkDriversSide);
            SideWalkPassenger = CrudHelper.MapCoding("Sidewalk", c.SidewalkPassengerSide);
            MarginRoad = c.ServiceRoad == 2;
            InfraMotorcycle = CrudHelper.MapCoding("FacilitiesMotorisedTwoWheelers", c.FacilitiesMotorisedTwoWheelers);
            InfraBicycle = CrudHelper.MapCoding("BicycleFacility", c.BicycleFacility);
            RoadWork = CrudHelper.MapCoding("RoadWorks", c.Roadworks);
            VisibilityDistance = c.SightDistance - 1;
            SchoolWarn = CrudHelper.MapCoding("SchoolZoneWarning", c.SchoolZoneWarning);
            SchoolSupervisor = c.SchoolZoneCrossingSupervisor - 1;

            // Photos whose file is missing from the project's camera folders are left out.
            Photos = new ObservableCollection<CodingPhoto>(codingImagesCtx
                .Where(image => image.CodingId == codingId)
                .OrderBy(image => image.Type).ThenBy(image => image.Sequence)
                .Select(image => (image, file: Path.Combine(projPath ?? "", "CAM " + image.Type, image.ImageName)))
                .Where(photo => File.Exists(photo.file))
                .Select(photo => new CodingPhoto("CAM " + photo.image.Type, photo.image.Sequence, new Bitmap(photo.file))));
        }

        /// <summary>
        /// Fills the segment list: kilometres from-to and whether the segment is coded.
        /// </summary>
        public void PopulateGridSegData()
        {
            // Row numbers start at 1, and a segment counts as coded when its coding has an
            // UpdateDate.
            Segments = new ObservableCollection<SegmentRow>(codingCtx.Select((c, i) =>
                new SegmentRow(i + 1, c.InitialKm, c.FinalKm, c.UpdateDate != null)));
            // Reselects the current row after the list is replaced; since the value equals
            // segment, OnSelectedSegmentChanged does not move.
            SelectedSegment = segment;
        }

        // The list reports -1 while its items are replaced, which is no pick.
        partial void OnSelectedSegmentChanged(int value)
        {
            // Picking the row already shown does nothing; any other pick moves without storing the
            // segment being left.
            if (value >= 0 && value != segment)
                MoveTo(value);
        }

        /// <summary>
        /// Stores the screen values of the current segment and marks it coded.
        /// </summary>
        [RelayCommand]
        public void SaveCoding()
        {
            CrudHelper.SaveRemappedCoding(this, true);
            // Records are immutable, so the row is replaced by a copy with Coded set, and the
            // replacement lets the list show the change.
            Segments[segment] = Segments[segment] with { Coded = true };
            // If replacing the row left the list's selection at -1, which OnSelectedSegmentChanged
            // ignores, this selects the current row again.
            SelectedSegment = segment;
        }

        [RelayCommand]
        public void NextSegment()
        {
            // Saves first, so the segment being left is stored even at the last one, where
            // MoveTo(segment + 1) is out of range and nothing moves.
            SaveCoding();
            MoveTo(segment + 1);
        }

        [RelayCommand]
        public void PreviousSegment()
        {
            SaveCoding();
            // At the first segment MoveTo(-1) is out of range, so the command then only saves.
            MoveTo(segment - 1);
        }

        /// <summary>
        /// Goes to the segment whose number was typed in SegmentCurrent.
        /// </summary>
        [RelayCommand]
        public void GoToSegment() => MoveTo(SegmentCurrent - 1);

        /// <summary>
        /// Moves to the segment at the given index; an index outside the project stays where it is.
        /// </summary>
        public void MoveTo(int index)
        {
            // An index outside codingCtx skips SetContext, so the screen keeps the values and
            // photos it shows.
            if (index >= 0 && index < codingCtx.Count)
            {
                segment = index;
                SetContext();
            }
            // Runs even for a refused index, which resets a typed number: with 12 segments, typing
            // 15 asks for index 14, nothing moves, and SegmentCurrent returns to the current
            // number.
            SegmentCurrent = segment + 1;
            // Keeps the list on the shown row; as the value equals segment,
            // OnSelectedSegmentChanged makes no second move.
            SelectedSegment = segment;
        }
    }

    /// <summary>
    /// One shown photo: its camera label ("CAM " plus the image type), its sequence and the bitmap
    /// loaded from its file.
    /// </summary>
    public record CodingPhoto(string Camera, int Sequence, Bitmap Image);

    /// <summary>
    /// One row of the segment list; SaveCoding replaces it with a copy whose Coded is true.
    /// </summary>
    public record SegmentRow(int Number, decimal? InitialKm, decimal? FinalKm, bool Coded);
}
