/*
 * Builds the first version of the database schema for PersistenceContext when the migration is
 * applied. It ensures the dbo schema, then creates the coding, imageImport, project, user and
 * codingImage tables there. One code path serves both SQLite and SQL Server: long text columns
 * take a provider-dependent store type, and identity keys carry one annotation for each provider.
 * The order of the CreateTable calls matters only for codingImage, which comes last because its
 * foreign key points at coding. The only relationship enforced in the database is codingImage to
 * coding; other id columns are plain values.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using priveTia.Business;

#nullable disable

namespace priveTia.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(PersistenceContext))]
    [Migration("20240227201804_InitialCreate")]
    public partial class InitialCreate : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The dbo schema has to exist before any table is created in it. EnsureSchema leaves
            // an existing schema unchanged, and SQLite, which has no schemas, ignores it.
            migrationBuilder.EnsureSchema(
                name: "dbo");

            // Columns follow the entity classes. Store types come from the target model, except
            // two that SQLite reads otherwise: it takes no "(max)" length, and it autoincrements
            // only INTEGER keys, a name SQL Server takes for int too.
            var text = migrationBuilder.IsSqlite() ? "TEXT" : "nvarchar(max)";

            // The coding table holds one row per coded road segment. Only codingId, projectId and
            // codingDate are required; every other attribute, mostly integer codes, may be null.
            // That lets a row be saved before all fields are filled in. The kilometre, distance
            // and length decimals keep two decimal places out of 18 digits. Latitude and longitude
            // use precision 12 and scale 8, leaving four integer digits, so a value such as
            // -23.55052000 fits.
            migrationBuilder.CreateTable(
                name: "coding",
                schema: "dbo",
                columns: table => new
                {
                    codingId = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1")
                        .Annotation("Sqlite:Autoincrement", true),
                    projectId = table.Column<int>(nullable: false),
                    coderName = table.Column<string>(type: text, nullable: true),
                    codingDate = table.Column<DateTime>(nullable: false),
                    roadSurveyDate = table.Column<DateTime>(nullable: true),
                    auditorName = table.Column<string>(type: text, nullable: true),
                    auditingDate = table.Column<DateTime>(nullable: true),
                    initialKm = table.Column<decimal>(precision: 18, scale: 2, nullable: true),
                    finalKm = table.Column<decimal>(precision: 18, scale: 2, nullable: true),
                    roadName = table.Column<string>(type: text, nullable: true),
                    section = table.Column<string>(type: text, nullable: true),
                    distance = table.Column<decimal>(precision: 18, scale: 2, nullable: true),
                    length = table.Column<decimal>(precision: 18, scale: 2, nullable: true),
                    latitude = table.Column<decimal>(precision: 12, scale: 8, nullable: true),
                    longitude = table.Column<decimal>(precision: 12, scale: 8, nullable: true),
                    landmark = table.Column<string>(type: text, nullable: true),
                    comments = table.Column<string>(type: text, nullable: true),
                    originalCodingId = table.Column<int>(nullable: true),
                    carriageWay = table.Column<int>(nullable: true),
                    upgradeCost = table.Column<int>(nullable: true),
                    motorcycleObservedFlow = table.Column<int>(nullable: true),
                    bicycleObservedFlow = table.Column<int>(nullable: true),
                    pedestrianObservedFlow = table.Column<int>(nullable: true),
                    pedestrianObservedAlongRoadDriver = table.Column<int>(nullable: true),
                    pedestrianObservedAlongRoadPassenger = table.Column<int>(nullable: true),
                    landUseDrivers = table.Column<int>(nullable: true),
                    landUsePassenger = table.Column<int>(nullable: true),
                    areaType = table.Column<int>(nullable: true),
                    speedLimit = table.Column<int>(nullable: true),
                    motorcycleSpeedLimit = table.Column<int>(nullable: true),
                    truckSpeedLimit = table.Column<int>(nullable: true),
                    differentialSpeeds = table.Column<int>(nullable: true),
                    medianType = table.Column<int>(nullable: true),
                    centrelineRumbleStrips = table.Column<int>(nullable: true),
                    roadsideSeverityDriversSideDistance = table.Column<int>(nullable: true),
                    roadsideSeverityDriversSideObject = table.Column<int>(nullable: true),
                    roadsideSeverityPassengerSideDistance = table.Column<int>(nullable: true),
                    roadsideSeverityPassengerSideObject = table.Column<int>(nullable: true),
                    shoulderRumbleStrips = table.Column<int>(nullable: true),
                    pavedShoulderDriversSide = table.Column<int>(nullable: true),
                    pavedShoulderPassengerSide = table.Column<int>(nullable: true),
                    intersectionType = table.Column<int>(nullable: true),
                    intersectionChannelisation = table.Column<int>(nullable: true),
                    intersectingRoadVolume = table.Column<int>(nullable: true),
                    intersectionQuality = table.Column<int>(nullable: true),
                    propertyAccessPoints = table.Column<int>(nullable: true),
                    numberLanes = table.Column<int>(nullable: true),
                    laneWidth = table.Column<int>(nullable: true),
                    curvature = table.Column<int>(nullable: true),
                    qualityCurve = table.Column<int>(nullable: true),
                    grade = table.Column<int>(nullable: true),
                    roadCondition = table.Column<int>(nullable: true),
                    skidResistanceGrip = table.Column<int>(nullable: true),
                    delineation = table.Column<int>(nullable: true),
                    streetLighting = table.Column<int>(nullable: true),
                    pedestrianCrossingInspectedRoad = table.Column<int>(nullable: true),
                    pedestrianCrossingQuality = table.Column<int>(nullable: true),
                    pedestrianCrossingFacilitiesSideRoad = table.Column<int>(nullable: true),
                    pedestrianFencing = table.Column<int>(nullable: true),
                    speedManagementTrafficCalming = table.Column<int>(nullable: true),
                    vehicleParking = table.Column<int>(nullable: true),
                    sidewalkDriversSide = table.Column<int>(nullable: true),
                    sidewalkPassengerSide = table.Column<int>(nullable: true),
                    serviceRoad = table.Column<int>(nullable: true),
                    facilitiesMotorisedTwoWheelers = table.Column<int>(nullable: true),
                    bicycleFacility = table.Column<int>(nullable: true),
                    roadworks = table.Column<int>(nullable: true),
                    sightDistance = table.Column<int>(nullable: true),
                    vehicleFlow = table.Column<int>(nullable: true),
                    motorcyclePercentual = table.Column<int>(nullable: true),
                    pedestrianPeakHourFlowAcrossRoad = table.Column<int>(nullable: true),
                    pedestrianPeakHourFlowAlongRoadDriver = table.Column<int>(nullable: true),
                    pedestrianPeakHourFlowAlongRoadPassenger = table.Column<int>(nullable: true),
                    bicyclePeakHourlyFlow = table.Column<int>(nullable: true),
                    operatingSpeed85thPercentile = table.Column<int>(nullable: true),
                    operatingSpeedMean = table.Column<int>(nullable: true),
                    roadsCarsRead = table.Column<int>(nullable: true),
                    carStarRatingPolicyTarget = table.Column<int>(nullable: true),
                    motorcycleStarRatingPolicyTarget = table.Column<int>(nullable: true),
                    pedestrianStarRatingPolicyTarget = table.Column<int>(nullable: true),
                    bicycleStarRatingPolicyTarget = table.Column<int>(nullable: true),
                    annualFatalityGrowthMultiplier = table.Column<int>(nullable: true),
                    schoolZoneWarning = table.Column<int>(nullable: true),
                    schoolZoneCrossingSupervisor = table.Column<int>(nullable: true),
                    updateDate = table.Column<DateTime>(nullable: true)
                },
                constraints: table =>
                {
                    // The key is the identity column, so inserts leave codingId out and the
                    // database numbers rows from 1 in steps of 1. Those numbers are what
                    // codingImage.codingId refers to. projectId gets no foreign key here, so the
                    // database does not check it against project.
                    table.PrimaryKey("PK_coding", x => x.codingId);
                });

            // imageImport has no identity column. Every insert must supply both seqImport and
            // cameraType itself. projectId and originalProjectId are required integers but, like
            // coding.projectId, are not tied to project by any constraint. importDate is nullable.
            migrationBuilder.CreateTable(
                name: "imageImport",
                schema: "dbo",
                columns: table => new
                {
                    seqImport = table.Column<long>(nullable: false),
                    cameraType = table.Column<int>(nullable: false),
                    projectId = table.Column<int>(nullable: false),
                    originalProjectId = table.Column<int>(nullable: false),
                    externalUrl = table.Column<string>(type: text, nullable: true),
                    externalFileName = table.Column<string>(type: text, nullable: true),
                    destinationFileName = table.Column<string>(type: text, nullable: true),
                    importDate = table.Column<DateTime>(nullable: true)
                },
                constraints: table =>
                {
                    // The composite key allows one seqImport value to appear once per camera type.
                    // For example, sequence 42 can have a row for camera type 1 and another for
                    // camera type 2. A second row for 42 with camera type 1 is rejected.
                    table.PrimaryKey("PK_imageImport", x => new { x.seqImport, x.cameraType });
                });

            // project uses the same identity setup as coding and user, with the same SQL Server
            // and SQLite annotations. Besides the key, only status, kmStart and kmEnd are
            // required. The two kilometre bounds keep two decimal places, so 12.5 is stored as
            // 12.50. codingPosition, originalProjectId and lastExportDate stay null until
            // something writes them.
            migrationBuilder.CreateTable(
                name: "project",
                schema: "dbo",
                columns: table => new
                {
                    projectId = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1")
                        .Annotation("Sqlite:Autoincrement", true),
                    projectDescription = table.Column<string>(type: text, nullable: true),
                    projectPath = table.Column<string>(type: text, nullable: true),
                    road = table.Column<string>(type: text, nullable: true),
                    coderName = table.Column<string>(type: text, nullable: true),
                    section = table.Column<string>(type: text, nullable: true),
                    status = table.Column<int>(nullable: false),
                    kmStart = table.Column<decimal>(precision: 18, scale: 2, nullable: false),
                    kmEnd = table.Column<decimal>(precision: 18, scale: 2, nullable: false),
                    surveySheetName = table.Column<string>(type: text, nullable: true),
                    codingPosition = table.Column<int>(nullable: true),
                    externalUrl = table.Column<string>(type: text, nullable: true),
                    originalProjectId = table.Column<int>(nullable: true),
                    lastExportDate = table.Column<DateTime>(nullable: true)
                },
                constraints: table =>
                {
                    // The projectId values assigned here are what coding.projectId and
                    // imageImport.projectId are expected to hold. Nothing in the schema enforces
                    // that, so deleting a project leaves those rows as they are.
                    table.PrimaryKey("PK_project", x => x.projectId);
                });

            // user gets an identity key; profileType and userActive are required integers. login,
            // name and password are nullable text. No unique index exists on login, so two rows
            // with the same login are accepted.
            migrationBuilder.CreateTable(
                name: "user",
                schema: "dbo",
                columns: table => new
                {
                    userId = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1")
                        .Annotation("Sqlite:Autoincrement", true),
                    login = table.Column<string>(type: text, nullable: true),
                    name = table.Column<string>(type: text, nullable: true),
                    password = table.Column<string>(type: text, nullable: true),
                    profileType = table.Column<int>(nullable: false),
                    userActive = table.Column<int>(nullable: false)
                },
                constraints: table =>
                {
                    // The primary key on userId is the table's only constraint, so no other column
                    // is checked by the database.
                    table.PrimaryKey("PK_user", x => x.userId);
                });

            // An image is keyed by its coding, sequence and camera, and goes with its coding when
            // that is deleted.
            migrationBuilder.CreateTable(
                name: "codingImage",
                schema: "dbo",
                columns: table => new
                {
                    codingId = table.Column<int>(nullable: false),
                    imageSeq = table.Column<int>(nullable: false),
                    cameraType = table.Column<int>(nullable: false),
                    name = table.Column<string>(maxLength: 20, nullable: false),
                    fileDate = table.Column<DateTime>(nullable: false)
                },
                constraints: table =>
                {
                    // The three-part key permits several images per coding, one for each sequence
                    // and camera pair. Coding 7, sequence 3 can hold one row for camera type 1 and
                    // one for camera type 2. A repeat of either pair is rejected.
                    table.PrimaryKey("PK_codingImage", x => new { x.codingId, x.imageSeq, x.cameraType });
                    // Because codingId is both part of the key and a foreign key, an image can
                    // only be inserted for an existing coding row. The cascade means deleting
                    // coding 7 removes all of its image rows in the same statement. This is also
                    // why codingImage must be created after coding.
                    table.ForeignKey(
                        name: "FK_codingImage_coding_codingId",
                        column: x => x.codingId,
                        principalSchema: "dbo",
                        principalTable: "coding",
                        principalColumn: "codingId",
                        onDelete: ReferentialAction.Cascade);
                });
        }
    }
}
