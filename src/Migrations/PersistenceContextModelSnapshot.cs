/*
 * Records the Entity Framework Core model of PersistenceContext that the SQL Server database was
 * last migrated to. BuildModel first sets model-wide annotations and identity defaults. It then
 * describes five entity types by column name, SQL type, nullability and key, and only afterwards
 * wires the one relationship, between codings and their images. The migrations tooling compares
 * the application's current model against this one to produce each new migration, then rewrites
 * this class. A hand edit here therefore changes what the next migration contains. Entities are
 * named by string, so this description does not follow later changes to the entity classes.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using NetTopologySuite.Geometries;
using priveTia.Business;

#nullable disable

namespace priveTia.Migrations
{
    /// <summary>
    /// The DbContext attribute is how the migrations tooling pairs this snapshot with
    /// PersistenceContext. If that context type is renamed or moved, this attribute must name the
    /// new type, or the tooling will not treat this class as that context's snapshot.
    /// </summary>
    [DbContext(typeof(PersistenceContext))]
    class PersistenceContextModelSnapshot : ModelSnapshot
    {
        /// <summary>
        /// EF Core calls this when it needs the previously migrated model. Every entity's
        /// properties, key and table are declared before any relationship, so the later blocks for
        /// CodingImage and Coding only add the foreign key and the navigations on top of entities
        /// already defined by name.
        /// </summary>
        protected override void BuildModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // The default schema applies to any table without its own schema, although each
            // ToTable below names dbo explicitly anyway. The proxy annotations record that
            // lazy-loading proxies were enabled and change-tracking proxies were not. The 128
            // limit is SQL Server's maximum identifier length.
            modelBuilder
                .HasDefaultSchema("dbo")
                .HasAnnotation("ProductVersion", "8.0.2")
                .HasAnnotation("Proxies:ChangeTracking", false)
                .HasAnnotation("Proxies:CheckEquality", false)
                .HasAnnotation("Proxies:LazyLoading", true)
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // Makes IDENTITY the default value-generation strategy for integer key properties. The
            // three single-column keys below also call UseIdentityColumn themselves, which by
            // default seeds at 1 and increments by 1.
            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder);

            // A coding row can be saved with most fields empty, because nearly every column is
            // nullable. The non-null columns are the key, CodingDate, ProjectId and the five
            // required strings CoderName, Comments, Landmark, RoadName and Section.
            modelBuilder.Entity("priveTia.DTO.Coding", b =>
                {
                    // CodingId is int? on the class, but as the primary key its column is NOT
                    // NULL. ValueGeneratedOnAdd means that when the value is null, EF leaves it
                    // out of the INSERT and reads back the identity value the database assigns.
                    b.Property<int?>("CodingId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasColumnName("codingId");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int?>("CodingId"));

                    b.Property<int?>("AnnualFatalityGrowthMultiplier")
                        .HasColumnType("int")
                        .HasColumnName("annualFatalityGrowthMultiplier");

                    b.Property<int?>("AreaType")
                        .HasColumnType("int")
                        .HasColumnName("areaType");

                    // datetime2 keeps the full range and 100-nanosecond precision of a .NET
                    // DateTime, which the older SQL Server datetime type does not.
                    b.Property<DateTime?>("AuditingDate")
                        .HasColumnType("datetime2")
                        .HasColumnName("auditingDate");

                    b.Property<string>("AuditorName")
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

                    // IsRequired turns into a NOT NULL column, so saving a coding whose CoderName
                    // is null is refused by the database when SaveChanges runs its INSERT or
                    // UPDATE.
                    b.Property<string>("CoderName")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasColumnName("coderName");

                    // CodingDate is a non-nullable DateTime, so a coding saved without setting it
                    // stores DateTime.MinValue, a value datetime2 can hold but the older datetime
                    // type could not.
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

                    // decimal(18,2) allows 16 digits before the point and exactly 2 after, so a
                    // distance such as 1234.567 does not come back unchanged, while 1234.57 does.
                    b.Property<decimal?>("Distance")
                        .HasColumnType("decimal(18,2)")
                        .HasColumnName("distance");

                    b.Property<int?>("FacilitiesMotorisedTwoWheelers")
                        .HasColumnType("int")
                        .HasColumnName("facilitiesMotorisedTwoWheelers");

                    // InitialKm and FinalKm use the same decimal(18,2) shape as Distance and
                    // Length. The model has no check tying FinalKm to InitialKm, so the database
                    // accepts them in either order.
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

                    // decimal(12,8) leaves 4 digits before the point and 8 after, so the largest
                    // magnitude is 9999.99999999. Latitudes from -90 to 90 and longitudes from
                    // -180 to 180 fit, and 0.00000001 degree is roughly a millimetre at the
                    // equator. HasPrecision records the same 12,8 facets as the column type so
                    // parameters are sized to match.
                    b.Property<decimal?>("Latitude")
                        .HasPrecision(12, 8)
                        .HasColumnType("decimal(12,8)")
                        .HasColumnName("latitude");

                    b.Property<decimal?>("Length")
                        .HasColumnType("decimal(18,2)")
                        .HasColumnName("length");

                    b.Property<decimal?>("Longitude")
                        .HasPrecision(12, 8)
                        .HasColumnType("decimal(12,8)")
                        .HasColumnName("longitude");

                    b.Property<int?>("MedianType")
                        .HasColumnType("int")
                        .HasColumnName("medianType");

                    // The property name MotorcycleObserveredFlow and the column name
                    // motorcycleObservedFlow are spelled differently. A rename on either side must
                    // keep the column mapping in step, or the next migration will rename or drop
                    // and recreate this column.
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

                    // OriginalCodingId is a plain nullable int with no relationship configured, so
                    // the database does not check that it points at an existing coding row.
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

                    // ProjectId is required but no relationship to Project is declared anywhere in
                    // this model. The database therefore holds no foreign key from coding to
                    // project, and deleting a project row leaves its codings in place.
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

                    // UpdateDate has no default value or computed-column setting here, so the
                    // database never fills it in; it stays null unless the application sets it.
                    b.Property<DateTime?>("UpdateDate")
                        .HasColumnType("datetime2")
                        .HasColumnName("updateDate");

                    // UpgradeCost is a 32-bit int, so values above 2,147,483,647 cannot be stored
                    // in this column.
                    b.Property<int?>("UpgradeCost")
                        .HasColumnType("int")
                        .HasColumnName("upgradeCost");

                    b.Property<int?>("VehicleFlow")
                        .HasColumnType("int")
                        .HasColumnName("vehicleFlow");

                    b.Property<int?>("VehicleParking")
                        .HasColumnType("int")
                        .HasColumnName("vehicleParking");

                    // A single-column primary key; combined with the identity setting above it
                    // becomes an IDENTITY primary key column.
                    b.HasKey("CodingId");

                    b.ToTable("coding", "dbo");
                });

            // An image is identified by its coding, sequence and camera type together.
            // HasColumnOrder 0, 1 and 2 puts codingId, imageSeq and cameraType first when the
            // table is created; column order only affects table creation, not later migrations.
            modelBuilder.Entity("priveTia.DTO.CodingImage", b =>
                {
                    // CodingId is int? on the class but is both part of the primary key and the
                    // foreign key to Coding. Its column is therefore NOT NULL and has no identity,
                    // so each image must take the id of an existing coding.
                    b.Property<int?>("CodingId")
                        .HasColumnType("int")
                        .HasColumnOrder(0)
                        .HasColumnName("codingId");

                    b.Property<int>("Sequence")
                        .HasColumnType("int")
                        .HasColumnOrder(1)
                        .HasColumnName("imageSeq");

                    b.Property<int>("Type")
                        .HasColumnType("int")
                        .HasColumnOrder(2)
                        .HasColumnName("cameraType");

                    b.Property<DateTime>("FileDate")
                        .HasColumnType("datetime2")
                        .HasColumnName("fileDate");

                    // HasMaxLength(20) and nvarchar(20) agree, limiting the stored name to 20
                    // characters; EF also uses the length when it sizes parameters for this
                    // column.
                    b.Property<string>("ImageName")
                        .IsRequired()
                        .HasMaxLength(20)
                        .HasColumnType("nvarchar(20)")
                        .HasColumnName("name");

                    // The sequence number may repeat across camera types of one coding, but each
                    // triple appears once. For example, (7, 1, 0) and (7, 1, 1) can coexist, while
                    // a second (7, 1, 0) violates the key.
                    b.HasKey("CodingId", "Sequence", "Type");

                    b.ToTable("codingImage", "dbo");
                });

            // Neither key column is marked as generated, so the caller must set both SeqImport and
            // CameraType before saving. Two rows with the same pair are rejected as a primary key
            // violation.
            modelBuilder.Entity("priveTia.DTO.Import.ImageImport", b =>
                {
                    // bigint gives this sequence a 64-bit range, well beyond int's 2,147,483,647.
                    b.Property<long>("SeqImport")
                        .HasColumnType("bigint")
                        .HasColumnOrder(0)
                        .HasColumnName("seqImport");

                    b.Property<int>("CameraType")
                        .HasColumnType("int")
                        .HasColumnOrder(1)
                        .HasColumnName("cameraType");

                    // All three file and URL columns are NOT NULL with no length limit. ImportDate
                    // is the only nullable column of this table, so a row can record an import
                    // that has not happened yet.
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

                    // OriginalProjectId and ProjectId are required ints with no relationship
                    // declared, so neither is tied by a foreign key to the project table.
                    b.Property<int>("OriginalProjectId")
                        .HasColumnType("int")
                        .HasColumnName("originalProjectId");

                    b.Property<int>("ProjectId")
                        .HasColumnType("int")
                        .HasColumnName("projectId");

                    b.HasKey("SeqImport", "CameraType");

                    b.ToTable("imageImport", "dbo");
                });

            modelBuilder.Entity("priveTia.DTO.Project", b =>
                {
                    // Mirrors Coding's key: nullable on the class, NOT NULL IDENTITY in the
                    // database, and generated on insert when left null.
                    b.Property<int?>("ProjectId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasColumnName("projectId");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int?>("ProjectId"));

                    b.Property<string>("CoderName")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasColumnName("coderName");

                    // CodingPosition, LastExportDate and OriginalProjectId are the only nullable
                    // non-key columns of Project. All seven text columns, both kilometre values
                    // and Status are required.
                    b.Property<int?>("CodingPosition")
                        .HasColumnType("int")
                        .HasColumnName("codingPosition");

                    b.Property<string>("ExternalUrl")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasColumnName("externalUrl");

                    // KmStart and KmEnd are required decimal(18,2) values, unlike Coding's
                    // nullable InitialKm and FinalKm, and no check keeps KmEnd above KmStart.
                    b.Property<decimal>("KmEnd")
                        .HasColumnType("decimal(18,2)")
                        .HasColumnName("kmEnd");

                    b.Property<decimal>("KmStart")
                        .HasColumnType("decimal(18,2)")
                        .HasColumnName("kmStart");

                    b.Property<DateTime?>("LastExportDate")
                        .HasColumnType("datetime2")
                        .HasColumnName("lastExportDate");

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

            // User's key is a non-nullable int, unlike the int? keys of Coding and Project, but it
            // is generated the same way as an IDENTITY column. A value of 0 is the unset default
            // that EF replaces on insert.
            modelBuilder.Entity("priveTia.DTO.User", b =>
                {
                    b.Property<int>("UserId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasColumnName("userId");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("UserId"));

                    // The property Active maps to a column named userActive and is an int, not a
                    // bit. The model sets no range, so any int value is accepted.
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

                    b.Property<string>("Password")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasColumnName("password");

                    b.Property<int>("ProfileType")
                        .HasColumnType("int")
                        .HasColumnName("profileType");

                    b.HasKey("UserId");

                    // user is a reserved word in T-SQL. The SQL Server provider encloses table
                    // names in square brackets, so the generated SQL still addresses this table
                    // correctly.
                    b.ToTable("user", "dbo");
                });

            // A second block for CodingImage. EF merges it with the block above because both use
            // the same entity name, and it adds the relationship only after both entity types
            // exist.
            modelBuilder.Entity("priveTia.DTO.CodingImage", b =>
                {
                    // Each image belongs to exactly one coding through CodingId, and the coding
                    // lists its images in the ImagesCam collection. Cascade delete means removing
                    // a coding row also removes all its codingImage rows in the database.
                    // IsRequired keeps the foreign key non-null.
                    b.HasOne("priveTia.DTO.Coding", "Coding")
                        .WithMany("ImagesCam")
                        .HasForeignKey("CodingId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    // Registers Coding as the reference navigation on the image side. Navigations
                    // carry no columns, so they shape the model but not the schema.
                    b.Navigation("Coding");
                });

            // Coding is reopened only to register ImagesCam as the collection side of the
            // relationship configured in the CodingImage block above.
            modelBuilder.Entity("priveTia.DTO.Coding", b =>
                {
                    b.Navigation("ImagesCam");
                });
#pragma warning restore 612, 618
        }
    }
}
