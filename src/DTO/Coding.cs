/*
 * Holds one row of the dbo.coding table as a mutable object whose columns are properties, each
 * backed by a private field. Every setter stores the incoming value and then raises
 * PropertyChanged with the property's name, so a subscriber such as a data-bound view sees each
 * change as it happens. The constructor seeds a multiplier of 1 and an empty image list before any
 * subscriber can attach. Properties can be set in any order. No setter checks, clamps or
 * cross-checks values, so whatever the caller assigns is what a later save would write.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace priveTia.DTO
{
    /// <summary>
    /// The Table attribute fixes the mapping to dbo.coding, so the class name can change without
    /// the table name changing. Implementing INotifyPropertyChanged lets binding code subscribe to
    /// the notifications the setters raise.
    /// </summary>
    [Table("coding", Schema = "dbo")]
    public class Coding : INotifyPropertyChanged
    {
        /// <summary>
        /// This runs before any handler can be attached. The property assignment inside it
        /// therefore raises PropertyChanged with no listeners, and its only effect is to store the
        /// value.
        /// </summary>
        public Coding()
        {
            // This goes through the property rather than the field, so it also passes through
            // NotifyPropertyChanged. A new instance starts at 1 here, while every other nullable
            // column starts at null.
            AnnualFatalityGrowthMultiplier = 1;
            // Every new instance gets a non-null collection, so callers can add images straight
            // away without a null check. Because the setter is public, other code may later
            // replace it, including with null.
            ImagesCam = new List<CodingImage>();
        }

        /// <summary>
        /// This stays null until a value arrives. With the Identity option the database generates
        /// the key on insert, so a freshly constructed record has no id.
        /// </summary>
        private int? _codingId;

        /// <summary>
        /// Key marks this as the primary key. DatabaseGeneratedOption.Identity tells the mapper not
        /// to expect a caller-supplied value on insert and to read the generated one back instead.
        /// </summary>
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Column("codingId")]
        public int? CodingId
        {
            get => _codingId;
            // Every setter in the class has this shape: write the field first, then notify. A
            // handler that reads the property during the event therefore already sees the new
            // value. There is no equality check, so assigning the same value again still raises
            // the event.
            set
            {
                _codingId = value;
                // The string must match the property name exactly. If a property is renamed but
                // its string is not, the notification names a property no binding listens for, and
                // the view keeps showing the old value.
                NotifyPropertyChanged("CodingId");
            }
        }
        
        /// <summary>
        /// This is a non-nullable int, so a new instance reports 0 until a value is set. An unset
        /// project id cannot be told apart from an assigned 0.
        /// </summary>
        private int _projectId;
        [Column("projectId")]
        public int ProjectId
        {
            get => _projectId;
            set
            {
                _projectId = value;
                NotifyPropertyChanged("ProjectId");
            }
        }

        /// <summary>
        /// Strings may be null or empty. The setter stores either as given and does no trimming or
        /// length check; any length limit comes only from the column definition.
        /// </summary>
        private string _coderName;
        [Column("coderName")]
        public string CoderName
        {
            get => _coderName;
            set
            {
                _coderName = value;
                NotifyPropertyChanged("CoderName");
            }
        }
        
        /// <summary>
        /// Unlike the other dates this one is not nullable. An instance whose date was never set
        /// holds DateTime.MinValue rather than null, and that is the value a save would send to the
        /// column.
        /// </summary>
        private DateTime _codingDate;
        [Column("codingDate")]
        public DateTime CodingDate
        {
            get => _codingDate;
            set
            {
                _codingDate = value;
                NotifyPropertyChanged("CodingDate");
            }
        }
        
        /// <summary>
        /// This is a nullable date, so both null and a real date are accepted. Nothing here
        /// requires it to fall before or after CodingDate.
        /// </summary>
        private DateTime? _roadSurveyDate;
        [Column("roadSurveyDate")]
        public DateTime? RoadSurveyDate
        {
            get => _roadSurveyDate;
            set
            {
                _roadSurveyDate = value;
                NotifyPropertyChanged("RoadSurveyDate");
            }
        }
        
        private string _auditorName;
        [Column("auditorName")]
        public string AuditorName
        {
            get => _auditorName;
            set
            {
                _auditorName = value;
                NotifyPropertyChanged("AuditorName");
            }
        }

        /// <summary>
        /// As with the survey date, no ordering against CodingDate is enforced. An auditing date
        /// can also be set while AuditorName is null.
        /// </summary>
        private DateTime? _auditingDate;
        [Column("auditingDate")]
        public DateTime? AuditingDate
        {
            get => _auditingDate;
            set
            {
                _auditingDate = value;
                NotifyPropertyChanged("AuditingDate");
            }
        }
        
        /// <summary>
        /// Decimal holds base-10 values exactly, so 12.345 assigned here reads back as 12.345
        /// rather than a binary approximation. InitialKm and FinalKm are not compared, so FinalKm
        /// may be smaller than InitialKm.
        /// </summary>
        private decimal? _initialKm;
        [Column("initialKm")]
        public decimal? InitialKm
        {
            get => _initialKm;
            set
            {
                _initialKm = value;
                NotifyPropertyChanged("InitialKm");
            }
        }
        
        private decimal? _finalKm;
        [Column("finalKm")]
        public decimal? FinalKm
        {
            get => _finalKm;
            set
            {
                _finalKm = value;
                NotifyPropertyChanged("FinalKm");
            }
        }
        
        /// <summary>
        /// RoadName and Section are free text. No lookup or key in this class ties them to another
        /// table.
        /// </summary>
        private string _roadName;
        [Column("roadName")]
        public string RoadName
        {
            get => _roadName;
            set
            {
                _roadName = value;
                NotifyPropertyChanged("RoadName");
            }
        }
        
        private string _section;
        [Column("section")]
        public string Section
        {
            get => _section;
            set
            {
                _section = value;
                NotifyPropertyChanged("Section");
            }
        }
        
        /// <summary>
        /// Distance and Length are stored on their own. Neither is computed from InitialKm and
        /// FinalKm, so they only agree with those values if the caller sets all of them
        /// consistently.
        /// </summary>
        private decimal? _distance;
        [Column("distance")]
        public decimal? Distance
        {
            get => _distance;
            set
            {
                _distance = value;
                NotifyPropertyChanged("Distance");
            }
        }
        
        private decimal? _length;
        [Column("length")]
        public decimal? Length
        {
            get => _length;
            set
            {
                _length = value;
                NotifyPropertyChanged("Length");
            }
        }
        
        /// <summary>
        /// Coordinates are plain decimals with no range check, so a latitude of 200 is stored as
        /// given. How many decimal places survive a save depends on the column's precision, not on
        /// this class.
        /// </summary>
        private decimal? _latitude;
        [Column("latitude")]
        public decimal? Latitude
        {
            get => _latitude;
            set
            {
                _latitude = value;
                NotifyPropertyChanged("Latitude");
            }
        }
        
        private decimal? _longitude;
        [Column("longitude")]
        public decimal? Longitude
        {
            get => _longitude;
            set
            {
                _longitude = value;
                NotifyPropertyChanged("Longitude");
            }
        }

        /// <summary>
        /// Landmark and Comments accept any string. Any length limit comes from the column
        /// definition.
        /// </summary>
        private string _landmark;
        [Column("landmark")]
        public string Landmark
        {
            get => _landmark;
            set
            {
                _landmark = value;
                NotifyPropertyChanged("Landmark");
            }
        }
        
        private string _comments;
        [Column("comments")]
        public string Comments
        {
            get => _comments;
            set
            {
                _comments = value;
                NotifyPropertyChanged("Comments");
            }
        }
        
        /// <summary>
        /// This holds another record's id as a bare number, and null means no link is set. The
        /// class keeps no reference to that record and never looks it up.
        /// </summary>
        private int? _originalCodingId;
        [Column("originalCodingId")]
        public int? OriginalCodingId
        {
            get => _originalCodingId;
            set
            {
                _originalCodingId = value;
                NotifyPropertyChanged("OriginalCodingId");
            }
        }
        
        /// <summary>
        /// From here on the coded attributes are nullable ints. Null stays distinct from 0, so
        /// "code 0" and "no code" are different states both in the object and in the column.
        /// </summary>
        private int? _carriageWay;
        [Column("carriageWay")]
        public int? CarriageWay
        {
            get => _carriageWay;
            set
            {
                _carriageWay = value;
                NotifyPropertyChanged("CarriageWay");
            }
        }
        
        /// <summary>
        /// Only whole numbers fit here. A fractional amount has to be converted before assignment,
        /// and that conversion drops the fraction.
        /// </summary>
        private int? _upgradeCost;
        [Column("upgradeCost")]
        public int? UpgradeCost
        {
            get => _upgradeCost;
            set
            {
                _upgradeCost = value;
                NotifyPropertyChanged("UpgradeCost");
            }
        }
        
        /// <summary>
        /// The property name and the column name differ here. The Column attribute decides which
        /// column is read and written. The string passed to NotifyPropertyChanged must follow the
        /// property name, not the column.
        /// </summary>
        private int? _motorcycleObserveredFlow;
        [Column("motorcycleObservedFlow")]
        public int? MotorcycleObserveredFlow
        {
            get => _motorcycleObserveredFlow;
            set
            {
                _motorcycleObserveredFlow = value;
                NotifyPropertyChanged("MotorcycleObserveredFlow");
            }
        }
        
        /// <summary>
        /// Observed flows for each kind of road user sit in their own columns. No total is kept, so
        /// any sum must be computed by the reader.
        /// </summary>
        private int? _bicycleObservedFlow;
        [Column("bicycleObservedFlow")]
        public int? BicycleObservedFlow
        {
            get => _bicycleObservedFlow;
            set
            {
                _bicycleObservedFlow = value;
                NotifyPropertyChanged("BicycleObservedFlow");
            }
        }
        
        private int? _pedestrianObservedFlow;
        [Column("pedestrianObservedFlow")]
        public int? PedestrianObservedFlow
        {
            get => _pedestrianObservedFlow;
            set
            {
                _pedestrianObservedFlow = value;
                NotifyPropertyChanged("PedestrianObservedFlow");
            }
        }
        
        /// <summary>
        /// Driver-side and passenger-side values are kept as separate columns throughout the class.
        /// Nothing copies or mirrors one side into the other, so the two may differ or one may be
        /// null.
        /// </summary>
        private int? _pedestrianObservedAlongRoadDriver;
        [Column("pedestrianObservedAlongRoadDriver")]
        public int? PedestrianObservedAlongRoadDriver
        {
            get => _pedestrianObservedAlongRoadDriver;
            set
            {
                _pedestrianObservedAlongRoadDriver = value;
                NotifyPropertyChanged("PedestrianObservedAlongRoadDriver");
            }
        }
        
        private int? _pedestrianObservedAlongRoadPassenger;
        [Column("pedestrianObservedAlongRoadPassenger")]
        public int? PedestrianObservedAlongRoadPassenger
        {
            get => _pedestrianObservedAlongRoadPassenger;
            set
            {
                _pedestrianObservedAlongRoadPassenger = value;
                NotifyPropertyChanged("PedestrianObservedAlongRoadPassenger");
            }
        }

        private int? _landUseDrivers;
        [Column("landUseDrivers")]
        public int? LandUseDrivers
        {
            get => _landUseDrivers;
            set
            {
                _landUseDrivers = value;
                NotifyPropertyChanged("LandUseDrivers");
            }
        }
        
        private int? _landUsePassenger;
        [Column("landUsePassenger")]
        public int? LandUsePassenger
        {
            get => _landUsePassenger;
            set
            {
                _landUsePassenger = value;
                NotifyPropertyChanged("LandUsePassenger");
            }
        }
        
        /// <summary>
        /// Codes like this are opaque integers to the class. Any int is accepted, negative values
        /// included, and their meaning lies entirely with whatever code reads them.
        /// </summary>
        private int? _areaType;
        [Column("areaType")]
        public int? AreaType
        {
            get => _areaType;
            set
            {
                _areaType = value;
                NotifyPropertyChanged("AreaType");
            }
        }
        
        /// <summary>
        /// The general, motorcycle and truck speed limits are independent values. None falls back
        /// to another when left null.
        /// </summary>
        private int? _speedLimit;
        [Column("speedLimit")]
        public int? SpeedLimit
        {
            get => _speedLimit;
            set
            {
                _speedLimit = value;
                NotifyPropertyChanged("SpeedLimit");
            }
        }
        
        private int? _motorcycleSpeedLimit;
        [Column("motorcycleSpeedLimit")]
        public int? MotorcycleSpeedLimit
        {
            get => _motorcycleSpeedLimit;
            set
            {
                _motorcycleSpeedLimit = value;
                NotifyPropertyChanged("MotorcycleSpeedLimit");
            }
        }
        
        private int? _truckSpeedLimit;
        [Column("truckSpeedLimit")]
        public int? TruckSpeedLimit
        {
            get => _truckSpeedLimit;
            set
            {
                _truckSpeedLimit = value;
                NotifyPropertyChanged("TruckSpeedLimit");
            }
        }
        
        /// <summary>
        /// This is stored as its own code, not derived from the three speed limits above, so it can
        /// disagree with them.
        /// </summary>
        private int? _differentialSpeeds;
        [Column("differentialSpeeds")]
        public int? DifferentialSpeeds
        {
            get => _differentialSpeeds;
            set
            {
                _differentialSpeeds = value;
                NotifyPropertyChanged("DifferentialSpeeds");
            }
        }
        
        private int? _medianType;
        [Column("medianType")]
        public int? MedianType
        {
            get => _medianType;
            set
            {
                _medianType = value;
                NotifyPropertyChanged("MedianType");
            }
        }
        
        private int? _centrelineRumbleStrips;
        [Column("centrelineRumbleStrips")]
        public int? CentrelineRumbleStrips
        {
            get => _centrelineRumbleStrips;
            set
            {
                _centrelineRumbleStrips = value;
                NotifyPropertyChanged("CentrelineRumbleStrips");
            }
        }
        
        /// <summary>
        /// Each roadside side has a distance column and an object column. Setting one does not
        /// clear or require the other.
        /// </summary>
        private int? _roadsideSeverityDriversSideDistance;
        [Column("roadsideSeverityDriversSideDistance")]
        public int? RoadsideSeverityDriversSideDistance
        {
            get => _roadsideSeverityDriversSideDistance;
            set
            {
                _roadsideSeverityDriversSideDistance = value;
                NotifyPropertyChanged("RoadsideSeverityDriversSideDistance");
            }
        }
        
        private int? _roadsideSeverityDriversSideObject;
        [Column("roadsideSeverityDriversSideObject")]
        public int? RoadsideSeverityDriversSideObject
        {
            get => _roadsideSeverityDriversSideObject;
            set
            {
                _roadsideSeverityDriversSideObject = value;
                NotifyPropertyChanged("RoadsideSeverityDriversSideObject");
            }
        }
        
        private int? _roadsideSeverityPassengerSideDistance;
        [Column("roadsideSeverityPassengerSideDistance")]
        public int? RoadsideSeverityPassengerSideDistance
        {
            get => _roadsideSeverityPassengerSideDistance;
            set
            {
                _roadsideSeverityPassengerSideDistance = value;
                NotifyPropertyChanged("RoadsideSeverityPassengerSideDistance");
            }
        }
        
        private int? _roadsideSeverityPassengerSideObject;
        [Column("roadsideSeverityPassengerSideObject")]
        public int? RoadsideSeverityPassengerSideObject
        {
            get => _roadsideSeverityPassengerSideObject;
            set
            {
                _roadsideSeverityPassengerSideObject = value;
                NotifyPropertyChanged("RoadsideSeverityPassengerSideObject");
            }
        }
        
        private int? _shoulderRumbleStrips;
        [Column("shoulderRumbleStrips")]
        public int? ShoulderRumbleStrips
        {
            get => _shoulderRumbleStrips;
            set
            {
                _shoulderRumbleStrips = value;
                NotifyPropertyChanged("ShoulderRumbleStrips");
            }
        }
        
        /// <summary>
        /// The paved shoulder codes are per side. They are separate from ShoulderRumbleStrips,
        /// which has a single column covering the segment.
        /// </summary>
        private int? _pavedShoulderDriversSide;
        [Column("pavedShoulderDriversSide")]
        public int? PavedShoulderDriversSide
        {
            get => _pavedShoulderDriversSide;
            set
            {
                _pavedShoulderDriversSide = value;
                NotifyPropertyChanged("PavedShoulderDriversSide");
            }
        }
        
        private int? _pavedShoulderPassengerSide;
        [Column("pavedShoulderPassengerSide")]
        public int? PavedShoulderPassengerSide
        {
            get => _pavedShoulderPassengerSide;
            set
            {
                _pavedShoulderPassengerSide = value;
                NotifyPropertyChanged("PavedShoulderPassengerSide");
            }
        }
        
        /// <summary>
        /// The intersection columns form a group that the class never validates together. A
        /// channelisation, volume or quality code can be stored while IntersectionType is null.
        /// </summary>
        private int? _intersectionType;
        [Column("intersectionType")]
        public int? IntersectionType
        {
            get => _intersectionType;
            set
            {
                _intersectionType = value;
                NotifyPropertyChanged("IntersectionType");
            }
        }
        
        private int? _intersectionChannelisation;
        [Column("intersectionChannelisation")]
        public int? IntersectionChannelisation
        {
            get => _intersectionChannelisation;
            set
            {
                _intersectionChannelisation = value;
                NotifyPropertyChanged("IntersectionChannelisation");
            }
        }
        
        private int? _intersectingRoadVolume;
        [Column("intersectingRoadVolume")]
        public int? IntersectingRoadVolume
        {
            get => _intersectingRoadVolume;
            set
            {
                _intersectingRoadVolume = value;
                NotifyPropertyChanged("IntersectingRoadVolume");
            }
        }
        
        private int? _intersectionQuality;
        [Column("intersectionQuality")]
        public int? IntersectionQuality
        {
            get => _intersectionQuality;
            set
            {
                _intersectionQuality = value;
                NotifyPropertyChanged("IntersectionQuality");
            }
        }
        
        private int? _propertyAccessPoints;
        [Column("propertyAccessPoints")]
        public int? PropertyAccessPoints
        {
            get => _propertyAccessPoints;
            set
            {
                _propertyAccessPoints = value;
                NotifyPropertyChanged("PropertyAccessPoints");
            }
        }
        
        /// <summary>
        /// No lower bound is enforced, so 0 or a negative lane count is stored unchanged. The same
        /// holds for LaneWidth below.
        /// </summary>
        private int? _numberLanes;
        [Column("numberLanes")]
        public int? NumberLanes
        {
            get => _numberLanes;
            set
            {
                _numberLanes = value;
                NotifyPropertyChanged("NumberLanes");
            }
        }
        
        private int? _laneWidth;
        [Column("laneWidth")]
        public int? LaneWidth
        {
            get => _laneWidth;
            set
            {
                _laneWidth = value;
                NotifyPropertyChanged("LaneWidth");
            }
        }
        
        /// <summary>
        /// Curvature and QualityCurve are independent. A curve quality is accepted even when
        /// curvature is null or 0.
        /// </summary>
        private int? _curvature;
        [Column("curvature")]
        public int? Curvature
        {
            get => _curvature;
            set
            {
                _curvature = value;
                NotifyPropertyChanged("Curvature");
            }
        }
        
        private int? _qualityCurve;
        [Column("qualityCurve")]
        public int? QualityCurve
        {
            get => _qualityCurve;
            set
            {
                _qualityCurve = value;
                NotifyPropertyChanged("QualityCurve");
            }
        }
        
        private int? _grade;
        [Column("grade")]
        public int? Grade
        {
            get => _grade;
            set
            {
                _grade = value;
                NotifyPropertyChanged("Grade");
            }
        }
        
        /// <summary>
        /// Condition, grip, delineation and lighting are each a single nullable code. They use the
        /// same store-then-notify setter and have no cross-checks.
        /// </summary>
        private int? _roadCondition;
        [Column("roadCondition")]
        public int? RoadCondition
        {
            get => _roadCondition;
            set
            {
                _roadCondition = value;
                NotifyPropertyChanged("RoadCondition");
            }
        }
        
        private int? _skidResistanceGrip;
        [Column("skidResistanceGrip")]
        public int? SkidResistanceGrip
        {
            get => _skidResistanceGrip;
            set
            {
                _skidResistanceGrip = value;
                NotifyPropertyChanged("SkidResistanceGrip");
            }
        }
        
        private int? _delineation;
        [Column("delineation")]
        public int? Delineation
        {
            get => _delineation;
            set
            {
                _delineation = value;
                NotifyPropertyChanged("Delineation");
            }
        }
        
        private int? _streetLighting;
        [Column("streetLighting")]
        public int? StreetLighting
        {
            get => _streetLighting;
            set
            {
                _streetLighting = value;
                NotifyPropertyChanged("StreetLighting");
            }
        }
        
        /// <summary>
        /// The crossing columns are also stored independently. A crossing quality code is accepted
        /// even when no crossing code is set for the inspected road.
        /// </summary>
        private int? _pedestrianCrossingInspectedRoad;
        [Column("pedestrianCrossingInspectedRoad")]
        public int? PedestrianCrossingInspectedRoad
        {
            get => _pedestrianCrossingInspectedRoad;
            set
            {
                _pedestrianCrossingInspectedRoad = value;
                NotifyPropertyChanged("PedestrianCrossingInspectedRoad");
            }
        }
        
        private int? _pedestrianCrossingQuality;
        [Column("pedestrianCrossingQuality")]
        public int? PedestrianCrossingQuality
        {
            get => _pedestrianCrossingQuality;
            set
            {
                _pedestrianCrossingQuality = value;
                NotifyPropertyChanged("PedestrianCrossingQuality");
            }
        }
        
        private int? _pedestrianCrossingFacilitiesSideRoad;
        [Column("pedestrianCrossingFacilitiesSideRoad")]
        public int? PedestrianCrossingFacilitiesSideRoad
        {
            get => _pedestrianCrossingFacilitiesSideRoad;
            set
            {
                _pedestrianCrossingFacilitiesSideRoad = value;
                NotifyPropertyChanged("PedestrianCrossingFacilitiesSideRoad");
            }
        }
        
        private int? _pedestrianFencing;
        [Column("pedestrianFencing")]
        public int? PedestrianFencing
        {
            get => _pedestrianFencing;
            set
            {
                _pedestrianFencing = value;
                NotifyPropertyChanged("PedestrianFencing");
            }
        }
        
        private int? _speedManagementTrafficCalming;
        [Column("speedManagementTrafficCalming")]
        public int? SpeedManagementTrafficCalming
        {
            get => _speedManagementTrafficCalming;
            set
            {
                _speedManagementTrafficCalming = value;
                NotifyPropertyChanged("SpeedManagementTrafficCalming");
            }
        }
        
        /// <summary>
        /// Parking, sidewalks, service road and facility codes follow the same rule: any int or
        /// null, stored as given and announced to listeners.
        /// </summary>
        private int? _vehicleParking;
        [Column("vehicleParking")]
        public int? VehicleParking
        {
            get => _vehicleParking;
            set
            {
                _vehicleParking = value;
                NotifyPropertyChanged("VehicleParking");
            }
        }
        
        private int? _sidewalkDriversSide;
        [Column("sidewalkDriversSide")]
        public int? SidewalkDriversSide
        {
            get => _sidewalkDriversSide;
            set
            {
                _sidewalkDriversSide = value;
                NotifyPropertyChanged("SidewalkDriversSide");
            }
        }
        
        private int? _sidewalkPassengerSide;
        [Column("sidewalkPassengerSide")]
        public int? SidewalkPassengerSide
        {
            get => _sidewalkPassengerSide;
            set
            {
                _sidewalkPassengerSide = value;
                NotifyPropertyChanged("SidewalkPassengerSide");
            }
        }
        
        private int? _serviceRoad;
        [Column("serviceRoad")]
        public int? ServiceRoad
        {
            get => _serviceRoad;
            set
            {
                _serviceRoad = value;
                NotifyPropertyChanged("ServiceRoad");
            }
        }
        
        private int? _facilitiesMotorisedTwoWheelers;
        [Column("facilitiesMotorisedTwoWheelers")]
        public int? FacilitiesMotorisedTwoWheelers
        {
            get => _facilitiesMotorisedTwoWheelers;
            set
            {
                _facilitiesMotorisedTwoWheelers = value;
                NotifyPropertyChanged("FacilitiesMotorisedTwoWheelers");
            }
        }
        
        private int? _bicycleFacility;
        [Column("bicycleFacility")]
        public int? BicycleFacility
        {
            get => _bicycleFacility;
            set
            {
                _bicycleFacility = value;
                NotifyPropertyChanged("BicycleFacility");
            }
        }
        
        private int? _roadworks;
        [Column("roadworks")]
        public int? Roadworks
        {
            get => _roadworks;
            set
            {
                _roadworks = value;
                NotifyPropertyChanged("Roadworks");
            }
        }
        
        private int? _sightDistance;
        [Column("sightDistance")]
        public int? SightDistance
        {
            get => _sightDistance;
            set
            {
                _sightDistance = value;
                NotifyPropertyChanged("SightDistance");
            }
        }
        
        /// <summary>
        /// Flows use the range of int, up to 2,147,483,647. A larger count cannot be held in this
        /// property.
        /// </summary>
        private int? _vehicleFlow;
        [Column("vehicleFlow")]
        public int? VehicleFlow
        {
            get => _vehicleFlow;
            set
            {
                _vehicleFlow = value;
                NotifyPropertyChanged("VehicleFlow");
            }
        }
        
        /// <summary>
        /// This is a whole number with no 0–100 check. A share of 12.5 cannot be held, and 150 is
        /// kept as is.
        /// </summary>
        private int? _motorcyclePercentual;
        [Column("motorcyclePercentual")]
        public int? MotorcyclePercentual
        {
            get => _motorcyclePercentual;
            set
            {
                _motorcyclePercentual = value;
                NotifyPropertyChanged("MotorcyclePercentual");
            }
        }
        
        /// <summary>
        /// Peak-hour pedestrian flows are split into across-road and along-road by side, matching
        /// the observed-flow columns earlier. The class does not reconcile the two groups.
        /// </summary>
        private int? _pedestrianPeakHourFlowAcrossRoad;
        [Column("pedestrianPeakHourFlowAcrossRoad")]
        public int? PedestrianPeakHourFlowAcrossRoad
        {
            get => _pedestrianPeakHourFlowAcrossRoad;
            set
            {
                _pedestrianPeakHourFlowAcrossRoad = value;
                NotifyPropertyChanged("PedestrianPeakHourFlowAcrossRoad");
            }
        }
        
        private int? _pedestrianPeakHourFlowAlongRoadDriver;
        [Column("pedestrianPeakHourFlowAlongRoadDriver")]
        public int? PedestrianPeakHourFlowAlongRoadDriver
        {
            get => _pedestrianPeakHourFlowAlongRoadDriver;
            set
            {
                _pedestrianPeakHourFlowAlongRoadDriver = value;
                NotifyPropertyChanged("PedestrianPeakHourFlowAlongRoadDriver");
            }
        }
        
        private int? _pedestrianPeakHourFlowAlongRoadPassenger;
        [Column("pedestrianPeakHourFlowAlongRoadPassenger")]
        public int? PedestrianPeakHourFlowAlongRoadPassenger
        {
            get => _pedestrianPeakHourFlowAlongRoadPassenger;
            set
            {
                _pedestrianPeakHourFlowAlongRoadPassenger = value;
                NotifyPropertyChanged("PedestrianPeakHourFlowAlongRoadPassenger");
            }
        }
        
        private int? _bicyclePeakHourlyFlow;
        [Column("bicyclePeakHourlyFlow")]
        public int? BicyclePeakHourlyFlow
        {
            get => _bicyclePeakHourlyFlow;
            set
            {
                _bicyclePeakHourlyFlow = value;
                NotifyPropertyChanged("BicyclePeakHourlyFlow");
            }
        }
        
        /// <summary>
        /// The 85th-percentile speed and the mean speed are separate inputs. The class neither
        /// derives one from the other nor compares either with SpeedLimit.
        /// </summary>
        private int? _operatingSpeed85thPercentile;
        [Column("operatingSpeed85thPercentile")]
        public int? OperatingSpeed85thPercentile
        {
            get => _operatingSpeed85thPercentile;
            set
            {
                _operatingSpeed85thPercentile = value;
                NotifyPropertyChanged("OperatingSpeed85thPercentile");
            }
        }
        
        private int? _operatingSpeedMean;
        [Column("operatingSpeedMean")]
        public int? OperatingSpeedMean
        {
            get => _operatingSpeedMean;
            set
            {
                _operatingSpeedMean = value;
                NotifyPropertyChanged("OperatingSpeedMean");
            }
        }
        
        private int? _roadsCarsRead;
        [Column("roadsCarsRead")]
        public int? RoadsCarsRead
        {
            get => _roadsCarsRead;
            set
            {
                _roadsCarsRead = value;
                NotifyPropertyChanged("RoadsCarsRead");
            }
        }
        
        /// <summary>
        /// Each road-user target is an independent nullable int. Nothing in this class ties it to a
        /// rating scale or bounds its value.
        /// </summary>
        private int? _carStarRatingPolicyTarget;
        [Column("carStarRatingPolicyTarget")]
        public int? CarStarRatingPolicyTarget
        {
            get => _carStarRatingPolicyTarget;
            set
            {
                _carStarRatingPolicyTarget = value;
                NotifyPropertyChanged("CarStarRatingPolicyTarget");
            }
        }
        
        private int? _motorcycleStarRatingPolicyTarget;
        [Column("motorcycleStarRatingPolicyTarget")]
        public int? MotorcycleStarRatingPolicyTarget
        {
            get => _motorcycleStarRatingPolicyTarget;
            set
            {
                _motorcycleStarRatingPolicyTarget = value;
                NotifyPropertyChanged("MotorcycleStarRatingPolicyTarget");
            }
        }
        
        private int? _pedestrianStarRatingPolicyTarget;
        [Column("pedestrianStarRatingPolicyTarget")]
        public int? PedestrianStarRatingPolicyTarget
        {
            get => _pedestrianStarRatingPolicyTarget;
            set
            {
                _pedestrianStarRatingPolicyTarget = value;
                NotifyPropertyChanged("PedestrianStarRatingPolicyTarget");
            }
        }
        
        private int? _bicycleStarRatingPolicyTarget;
        [Column("bicycleStarRatingPolicyTarget")]
        public int? BicycleStarRatingPolicyTarget
        {
            get => _bicycleStarRatingPolicyTarget;
            set
            {
                _bicycleStarRatingPolicyTarget = value;
                NotifyPropertyChanged("BicycleStarRatingPolicyTarget");
            }
        }

        /// <summary>
        /// The constructor sets this to 1. As an int? it can hold only whole multipliers, and
        /// assigning null later is allowed and replaces that default.
        /// </summary>
        private int? _annualFatalityGrowthMultiplier;
        [Column("annualFatalityGrowthMultiplier")]
        public int? AnnualFatalityGrowthMultiplier
        {
            get => _annualFatalityGrowthMultiplier;
            set
            {
                _annualFatalityGrowthMultiplier = value;
                NotifyPropertyChanged("AnnualFatalityGrowthMultiplier");
            }
        }
        
        /// <summary>
        /// The school-zone pair is stored as two codes, and neither depends on the other.
        /// </summary>
        private int? _schoolZoneWarning;
        [Column("schoolZoneWarning")]
        public int? SchoolZoneWarning
        {
            get => _schoolZoneWarning;
            set
            {
                _schoolZoneWarning = value;
                NotifyPropertyChanged("SchoolZoneWarning");
            }
        }
        
        private int? _schoolZoneCrossingSupervisor;
        [Column("schoolZoneCrossingSupervisor")]
        public int? SchoolZoneCrossingSupervisor
        {
            get => _schoolZoneCrossingSupervisor;
            set
            {
                _schoolZoneCrossingSupervisor = value;
                NotifyPropertyChanged("SchoolZoneCrossingSupervisor");
            }
        }
        
        /// <summary>
        /// Nothing in this class stamps this value. Setting other properties leaves it untouched,
        /// so it changes only when assigned directly.
        /// </summary>
        private DateTime? _updateDate;
        [Column("updateDate")]
        public DateTime? UpdateDate
        {
            get => _updateDate;
            set
            {
                _updateDate = value;
                NotifyPropertyChanged("UpdateDate");
            }
        }

        /// <summary>
        /// This is an auto-property, so replacing the collection raises no PropertyChanged. The
        /// List created in the constructor raises nothing on add or remove either. Being virtual
        /// lets a mapper override it with its own loading behaviour. It carries no Column
        /// attribute, so it is not declared as a column of this table.
        /// </summary>
        public virtual ICollection<CodingImage> ImagesCam { get; set; }

        /// <summary>
        /// Any number of handlers may subscribe. They run synchronously on the thread that calls
        /// the setter, in the order they were added, before the setter returns.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// This is private and shared by every setter, so only this class can raise notifications
        /// for its own properties.
        /// </summary>
        private void NotifyPropertyChanged(string info)
        {
            // The null-conditional call reads the delegate once and skips the call when no handler
            // is attached, which is always the case during construction. A new event-args object
            // is created on every call.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(info));
        }
    }
}
