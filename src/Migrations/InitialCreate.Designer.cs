using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace priveTia.Migrations
{
    /// <inheritdoc />
    public partial class InitialCreate : Migration
    {
        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // Lazy loading through proxies is on, so navigations such as Coding.ImagesCam are
            // queried the first time they are read. This needs the navigation properties to be
            // virtual. Reading them after the context is disposed fails.
            modelBuilder
                .HasDefaultSchema("dbo")
                .HasAnnotation("ProductVersion", "8.0.2")
                .HasAnnotation("Proxies:ChangeTracking", false)
                .HasAnnotation("Proxies:CheckEquality", false)
                .HasAnnotation("Proxies:LazyLoading", true)
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // By default, integer keys become SQL Server IDENTITY columns. An insert that supplies
            // an explicit key value is refused unless IDENTITY_INSERT is enabled for that table.
            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder);

            modelBuilder.Entity("priveTia.DTO.Coding", b =>
                {
                    // The key is a nullable int generated on add. A null value marks the entity as
                    // new, and the database assigns the number on insert.
                    b.Property<int?>("CodingId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasColumnName("codingId");

                    // IDENTITY on codingId. Numbers are not reused after deletes or failed
                    // inserts, so gaps in the sequence are expected.
                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int?>("CodingId"));

                    b.Property<int?>("AnnualFatalityGrowthMultiplier")
                        .HasColumnType("int")
                        .HasColumnName("annualFatalityGrowthMultiplier");

                    b.Property<int?>("AreaType")
                        .HasColumnType("int")
                        .HasColumnName("areaType");

                    // Nullable datetime2. A null value means no auditing date was recorded.
                    b.Property<DateTime?>("AuditingDate")
                        .HasColumnType("datetime2")
                        .HasColumnName("auditingDate");

                    // IsRequired makes the column NOT NULL. An empty string is still accepted;
                    // only a null value fails on save.
                    b.Property<string>("AuditorName")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasColumnName("auditorName");

                    b.Property<int?>("BicycleFacility")
                        .HasColumnType("int")
                        .HasColumnName("bicycleFacility");

                    b.Property<int?>("BicycleObservedFlow")
                        .HasColumnType("int")
                        .HasColumnName("bicycleObservedFlow");

                    b.Property<int?>("BicyclePeakHourlyFlow")
                        .HasColumnType("int")
                        .HasColumnName("bicyclePeakHourlyFlow");

                    b.Property<int?>("BicycleStarRatingPolicyTarget")
                        .HasColumnType("int")
                        .HasColumnName("bicycleStarRatingPolicyTarget");

                    b.Property<int?>("CarStarRatingPolicyTarget")
                        .HasColumnType("int")
                        .HasColumnName("carStarRatingPolicyTarget");

                    b.Property<int?>("CarriageWay")
                        .HasColumnType("int")
                        .HasColumnName("carriageWay");

                    b.Property<int?>("CentrelineRumbleStrips")
                        .HasColumnType("int")
                        .HasColumnName("centrelineRumbleStrips");

                    b.Property<string>("CoderName")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasColumnName("coderName");

                    // CodingDate is not nullable. An unset value is DateTime.MinValue, which
                    // datetime2 can store, so a missing date is saved rather than rejected.
                    b.Property<DateTime>("CodingDate")
                        .HasColumnType("datetime2")
                        .HasColumnName("codingDate");

                    b.Property<string>("Comments")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasColumnName("comments");

                    b.Property<int?>("Curvature")
                        .HasColumnType("int")
                        .HasColumnName("curvature");

                    b.Property<int?>("Delineation")
                        .HasColumnType("int")
                        .HasColumnName("delineation");

                    b.Property<int?>("DifferentialSpeeds")
                        .HasColumnType("int")
                        .HasColumnName("differentialSpeeds");

                    // decimal(18,2) keeps two decimal places. A value such as 12.345 is stored as
                    // 12.35, so distance, length and kilometre marks lose anything finer than a
                    // hundredth.
                    b.Property<decimal?>("Distance")
                        .HasColumnType("decimal(18,2)")
                        .HasColumnName("distance");

                    b.Property<int?>("FacilitiesMotorisedTwoWheelers")
                        .HasColumnType("int")
                        .HasColumnName("facilitiesMotorisedTwoWheelers");

                    b.Property<decimal?>("FinalKm")
                        .HasColumnType("decimal(18,2)")
                        .HasColumnName("finalKm");

                    b.Property<int?>("Grade")
                        .HasColumnType("int")
                        .HasColumnName("grade");

                    b.Property<decimal?>("InitialKm")
                        .HasColumnType("decimal(18,2)")
                        .HasColumnName("initialKm");

                    b.Property<int?>("IntersectingRoadVolume")
                        .HasColumnType("int")
                        .HasColumnName("intersectingRoadVolume");

                    b.Property<int?>("IntersectionChannelisation")
                        .HasColumnType("int")
                        .HasColumnName("intersectionChannelisation");

                    b.Property<int?>("IntersectionQuality")
                        .HasColumnType("int")
                        .HasColumnName("intersectionQuality");

                    b.Property<int?>("IntersectionType")
                        .HasColumnType("int")
                        .HasColumnName("intersectionType");

                    b.Property<int?>("LandUseDrivers")
                        .HasColumnType("int")
                        .HasColumnName("landUseDrivers");

                    b.Property<int?>("LandUsePassenger")
                        .HasColumnType("int")
                        .HasColumnName("landUsePassenger");

                    b.Property<string>("Landmark")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasColumnName("landmark");

                    b.Property<int?>("LaneWidth")
                        .HasColumnType("int")
                        .HasColumnName("laneWidth");

                    // decimal(12,8) keeps 8 fractional digits and 4 integer digits, so the range
                    // is -9999.99999999 to 9999.99999999. That covers every latitude and
                    // longitude. For example, -23.550520 is stored as -23.55052000. Digits beyond
                    // the eighth decimal place are rounded by SQL Server.
                    b.Property<decimal?>("Latitude")
                        .HasPrecision(12, 8)
                        .HasColumnType("decimal(12,8)")
                        .HasColumnName("latitude");

                    b.Property<decimal?>("Length")
                        .HasColumnType("decimal(18,2)")
                        .HasColumnName("length");

                    // Same precision and range as latitude. Keep the two in step so that a point
                    // round-trips with equal accuracy on both axes.
                    b.Property<decimal?>("Longitude")
                        .HasPrecision(12, 8)
                        .HasColumnType("decimal(12,8)")
                        .HasColumnName("longitude");

                    b.Property<int?>("MedianType")
                        .HasColumnType("int")
                        .HasColumnName("medianType");

                    // The property name and the column name differ, and the mapping is by the
                    // explicit column name "motorcycleObservedFlow". Renaming the property alone
                    // leaves the column untouched. Changing the column name needs a migration.
                    b.Property<int?>("MotorcycleObserveredFlow")
                        .HasColumnType("int")
                        .HasColumnName("motorcycleObservedFlow");

                    b.Property<int?>("MotorcyclePercentual")
                        .HasColumnType("int")
                        .HasColumnName("motorcyclePercentual");

                    b.Property<int?>("MotorcycleSpeedLimit")
                        .HasColumnType("int")
                        .HasColumnName("motorcycleSpeedLimit");

                    b.Property<int?>("MotorcycleStarRatingPolicyTarget")
                        .HasColumnType("int")
                        .HasColumnName("motorcycleStarRatingPolicyTarget");

                    b.Property<int?>("NumberLanes")
                        .HasColumnType("int")
                        .HasColumnName("numberLanes");

                    b.Property<int?>("OperatingSpeed85thPercentile")
                        .HasColumnType("int")
                        .HasColumnName("operatingSpeed85thPercentile");

                    b.Property<int?>("OperatingSpeedMean")
                        .HasColumnType("int")
                        .HasColumnName("operatingSpeedMean");

                    // originalCodingId carries no constraint or relationship. It may be null, and
                    // any value it holds is not checked against the coding table.
                    b.Property<int?>("OriginalCodingId")
                        .HasColumnType("int")
                        .HasColumnName("originalCodingId");

                    b.Property<int?>("PavedShoulderDriversSide")
                        .HasColumnType("int")
                        .HasColumnName("pavedShoulderDriversSide");

                    b.Property<int?>("PavedShoulderPassengerSide")
                        .HasColumnType("int")
                        .HasColumnName("pavedShoulderPassengerSide");

                    b.Property<int?>("PedestrianCrossingFacilitiesSideRoad")
                        .HasColumnType("int")
                        .HasColumnName("pedestrianCrossingFacilitiesSideRoad");

                    b.Property<int?>("PedestrianCrossingInspectedRoad")
                        .HasColumnType("int")
                        .HasColumnName("pedestrianCrossingInspectedRoad");

                    b.Property<int?>("PedestrianCrossingQuality")
                        .HasColumnType("int")
                        .HasColumnName("pedestrianCrossingQuality");

                    b.Property<int?>("PedestrianFencing")
                        .HasColumnType("int")
                        .HasColumnName("pedestrianFencing");

                    b.Property<int?>("PedestrianObservedAlongRoadDriver")
                        .HasColumnType("int")
                        .HasColumnName("pedestrianObservedAlongRoadDriver");

                    b.Property<int?>("PedestrianObservedAlongRoadPassenger")
                        .HasColumnType("int")
                        .HasColumnName("pedestrianObservedAlongRoadPassenger");

                    b.Property<int?>("PedestrianObservedFlow")
                        .HasColumnType("int")
                        .HasColumnName("pedestrianObservedFlow");

                    b.Property<int?>("PedestrianPeakHourFlowAcrossRoad")
                        .HasColumnType("int")
                        .HasColumnName("pedestrianPeakHourFlowAcrossRoad");

                    b.Property<int?>("PedestrianPeakHourFlowAlongRoadDriver")
                        .HasColumnType("int")
                        .HasColumnName("pedestrianPeakHourFlowAlongRoadDriver");

                    b.Property<int?>("PedestrianPeakHourFlowAlongRoadPassenger")
                        .HasColumnType("int")
                        .HasColumnName("pedestrianPeakHourFlowAlongRoadPassenger");

                    b.Property<int?>("PedestrianStarRatingPolicyTarget")
                        .HasColumnType("int")
                        .HasColumnName("pedestrianStarRatingPolicyTarget");

                    // The projectId column is a plain int with no foreign key in this model. The
                    // database will accept a value that matches no project row, and deleting a
                    // project does not touch its codings.
                    b.Property<int>("ProjectId")
                        .HasColumnType("int")
                        .HasColumnName("projectId");

                    b.Property<int?>("PropertyAccessPoints")
                        .HasColumnType("int")
                        .HasColumnName("propertyAccessPoints");

                    b.Property<int?>("QualityCurve")
                        .HasColumnType("int")
                        .HasColumnName("qualityCurve");

                    b.Property<int?>("RoadCondition")
                        .HasColumnType("int")
                        .HasColumnName("roadCondition");

                    b.Property<string>("RoadName")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasColumnName("roadName");

                    b.Property<DateTime?>("RoadSurveyDate")
                        .HasColumnType("datetime2")
                        .HasColumnName("roadSurveyDate");

                    b.Property<int?>("RoadsCarsRead")
                        .HasColumnType("int")
                        .HasColumnName("roadsCarsRead");

                    b.Property<int?>("RoadsideSeverityDriversSideDistance")
                        .HasColumnType("int")
                        .HasColumnName("roadsideSeverityDriversSideDistance");

                    b.Property<int?>("RoadsideSeverityDriversSideObject")
                        .HasColumnType("int")
                        .HasColumnName("roadsideSeverityDriversSideObject");

                    b.Property<int?>("RoadsideSeverityPassengerSideDistance")
                        .HasColumnType("int")
                        .HasColumnName("roadsideSeverityPassengerSideDistance");

                    b.Property<int?>("RoadsideSeverityPassengerSideObject")
                        .HasColumnType("int")
                        .HasColumnName("roadsideSeverityPassengerSideObject");

                    b.Property<int?>("Roadworks")
                        .HasColumnType("int")
                        .HasColumnName("roadworks");

                    b.Property<int?>("SchoolZoneCrossingSupervisor")
                        .HasColumnType("int")
                        .HasColumnName("schoolZoneCrossingSupervisor");

                    b.Property<int?>("SchoolZoneWarning")
                        .HasColumnType("int")
                        .HasColumnName("schoolZoneWarning");

                    b.Property<string>("Section")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasColumnName("section");

                    b.Property<int?>("ServiceRoad")
                        .HasColumnType("int")
                        .HasColumnName("serviceRoad");

                    b.Property<int?>("ShoulderRumbleStrips")
                        .HasColumnType("int")
                        .HasColumnName("shoulderRumbleStrips");

                    b.Property<int?>("SidewalkDriversSide")
                        .HasColumnType("int")
                        .HasColumnName("sidewalkDriversSide");

                    b.Property<int?>("SidewalkPassengerSide")
                        .HasColumnType("int")
                        .HasColumnName("sidewalkPassengerSide");

                    b.Property<int?>("SightDistance")
                        .HasColumnType("int")
                        .HasColumnName("sightDistance");

                    b.Property<int?>("SkidResistanceGrip")
                        .HasColumnType("int")
                        .HasColumnName("skidResistanceGrip");

                    b.Property<int?>("SpeedLimit")
                        .HasColumnType("int")
                        .HasColumnName("speedLimit");

                    b.Property<int?>("SpeedManagementTrafficCalming")
                        .HasColumnType("int")
                        .HasColumnName("speedManagementTrafficCalming");

                    b.Property<int?>("StreetLighting")
                        .HasColumnType("int")
                        .HasColumnName("streetLighting");

                    b.Property<int?>("TruckSpeedLimit")
                        .HasColumnType("int")
                        .HasColumnName("truckSpeedLimit");

                    b.Property<DateTime?>("UpdateDate")
                        .HasColumnType("datetime2")
                        .HasColumnName("updateDate");

                    b.Property<int?>("UpgradeCost")
                        .HasColumnType("int")
                        .HasColumnName("upgradeCost");

                    b.Property<int?>("VehicleFlow")
                        .HasColumnType("int")
                        .HasColumnName("vehicleFlow");

                    b.Property<int?>("VehicleParking")
                        .HasColumnType("int")
                        .HasColumnName("vehicleParking");

                    // Single-column key on codingId. This is the column that codingImage rows
                    // refer to.
                    b.HasKey("CodingId");

                    // Every table is placed explicitly in the dbo schema with a lowercase name.
                    // This matches the default schema set on the model.
                    b.ToTable("coding", "dbo");
                });

            modelBuilder.Entity("priveTia.DTO.CodingImage", b =>
                {
                    // The CLR type is a nullable int, but as part of the composite key and a
                    // required foreign key the column is created NOT NULL. An image saved while
                    // its CodingId is still null fails unless EF fills it in from the tracked
                    // Coding navigation.
                    b.Property<int?>("CodingId")
                        .HasColumnType("int")
                        .HasColumnName("codingId")
                        .HasColumnOrder(0);

                    // The property Sequence maps to the column imageSeq and is the second part of
                    // the key. It is not generated, so the caller must assign it.
                    b.Property<int>("Sequence")
                        .HasColumnType("int")
                        .HasColumnName("imageSeq")
                        .HasColumnOrder(1);

                    // The property Type maps to the cameraType column. That column is also the
                    // third part of the key, so changing it on a tracked entity amounts to a key
                    // change.
                    b.Property<int>("Type")
                        .HasColumnType("int")
                        .HasColumnName("cameraType")
                        .HasColumnOrder(2);

                    // The file date is NOT NULL. An unset value is saved as DateTime.MinValue.
                    b.Property<DateTime>("FileDate")
                        .HasColumnType("datetime2")
                        .HasColumnName("fileDate");

                    // The image name is capped at 20 characters. A longer name fails at save time
                    // rather than being cut short, so any file naming scheme that feeds this
                    // column must stay within that length.
                    b.Property<string>("ImageName")
                        .IsRequired()
                        .HasMaxLength(20)
                        .HasColumnType("nvarchar(20)")
                        .HasColumnName("name");

                    // The primary key is the triple of coding, image sequence and camera type. The
                    // same sequence number can therefore appear once per camera type under one
                    // coding, for example (5, 1, 0) and (5, 1, 1). A second row with all three
                    // values equal is rejected by the database on save.
                    b.HasKey("CodingId", "Sequence", "Type");

                    // Table codingImage in dbo. Its rows cannot outlive their coding row because
                    // of the cascade relationship.
                    b.ToTable("codingImage", "dbo");
                });

            modelBuilder.Entity("priveTia.DTO.Import.ImageImport", b =>
                {
                    // Import rows are keyed by import sequence plus camera type. Each sequence can
                    // hold one row per camera, and neither part of the key is generated by the
                    // database, so the caller must supply both values.
                    b.Property<long>("SeqImport")
                        .HasColumnType("bigint")
                        .HasColumnName("seqImport")
                        .HasColumnOrder(0);

                    b.Property<int>("CameraType")
                        .HasColumnType("int")
                        .HasColumnName("cameraType")
                        .HasColumnOrder(1);

                    b.Property<string>("DestinationFileName")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasColumnName("destinationFileName");

                    b.Property<string>("ExternalFileName")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasColumnName("externalFileName");

                    b.Property<string>("ExternalUrl")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasColumnName("externalUrl");

                    b.Property<DateTime?>("ImportDate")
                        .HasColumnType("datetime2")
                        .HasColumnName("importDate");

                    // Unlike Project.OriginalProjectId, this column is NOT NULL, so every import
                    // row must carry a value.
                    b.Property<int>("OriginalProjectId")
                        .HasColumnType("int")
                        .HasColumnName("originalProjectId");

                    b.Property<int>("ProjectId")
                        .HasColumnType("int")
                        .HasColumnName("projectId");

                    // A duplicate (SeqImport, CameraType) pair makes the whole SaveChanges call
                    // fail.
                    b.HasKey("SeqImport", "CameraType");

                    b.ToTable("imageImport", "dbo");
                });

            modelBuilder.Entity("priveTia.DTO.Project", b =>
                {
                    // Same identity pattern as coding: a null value before insert means the
                    // database assigns the id.
                    b.Property<int?>("ProjectId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasColumnName("projectId");

                    // IDENTITY on projectId. Numbers are not reused after deletes.
                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int?>("ProjectId"));

                    b.Property<string>("CoderName")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasColumnName("coderName");

                    b.Property<int?>("CodingPosition")
                        .HasColumnType("int")
                        .HasColumnName("codingPosition");

                    b.Property<string>("ExternalUrl")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasColumnName("externalUrl");

                    // Both kilometre bounds are NOT NULL with two decimal places. Nothing in this
                    // model enforces KmStart <= KmEnd.
                    b.Property<decimal>("KmEnd")
                        .HasColumnType("decimal(18,2)")
                        .HasColumnName("kmEnd");

                    b.Property<decimal>("KmStart")
                        .HasColumnType("decimal(18,2)")
                        .HasColumnName("kmStart");

                    b.Property<DateTime?>("LastExportDate")
                        .HasColumnType("datetime2")
                        .HasColumnName("lastExportDate");

                    // Nullable here but NOT NULL on imageImport.originalProjectId, so a project
                    // without an original id cannot be copied into an import row unchanged.
                    b.Property<int?>("OriginalProjectId")
                        .HasColumnType("int")
                        .HasColumnName("originalProjectId");

                    b.Property<string>("ProjectDescription")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasColumnName("projectDescription");

                    b.Property<string>("ProjectPath")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasColumnName("projectPath");

                    b.Property<string>("Road")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasColumnName("road");

                    b.Property<string>("Section")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasColumnName("section");

                    // Status is stored as a bare int. The meaning of each value is defined outside
                    // the schema, with no check constraint.
                    b.Property<int>("Status")
                        .HasColumnType("int")
                        .HasColumnName("status");

                    b.Property<string>("SurveySheetName")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasColumnName("surveySheetName");

                    b.HasKey("ProjectId");

                    b.ToTable("project", "dbo");
                });

            modelBuilder.Entity("priveTia.DTO.User", b =>
                {
                    // This key is a non-nullable int, so an unsaved user has the value 0. Zero is
                    // what tells EF that a value still needs to be generated.
                    b.Property<int>("UserId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasColumnName("userId");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("UserId"));

                    // The property Active maps to the column userActive and is stored as an int,
                    // not a bit. Any int value is accepted.
                    b.Property<int>("Active")
                        .HasColumnType("int")
                        .HasColumnName("userActive");

                    b.Property<string>("Login")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasColumnName("login");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasColumnName("name");

                    // The column is nvarchar(max) and NOT NULL, so a value must be set before the
                    // user can be saved.
                    b.Property<string>("Password")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasColumnName("password");

                    b.Property<int>("ProfileType")
                        .HasColumnType("int")
                        .HasColumnName("profileType");

                    b.HasKey("UserId");

                    // "user" is a reserved word in SQL Server. EF brackets it in the SQL it emits,
                    // but hand-written SQL must refer to it as [dbo].[user].
                    b.ToTable("user", "dbo");
                });

            modelBuilder.Entity("priveTia.DTO.CodingImage", b =>
                {
                    // The relationship is required and deletes cascade. Deleting a coding row
                    // removes every codingImage row that points at it, both in the database and
                    // among tracked entities. An image cannot be saved without an existing coding.
                    b.HasOne("priveTia.DTO.Coding", "Coding")
                        .WithMany("ImagesCam")
                        .HasForeignKey("CodingId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    // This is the reference back to the owning coding. It is lazy-loaded like the
                    // collection.
                    b.Navigation("Coding");
                });

            modelBuilder.Entity("priveTia.DTO.Coding", b =>
                {
                    // This is the collection side of the cascade relationship. It lists all images
                    // with this codingId and, with lazy loading on, is queried when first read.
                    b.Navigation("ImagesCam");
                });
#pragma warning restore 612, 618
        }
    }
}
