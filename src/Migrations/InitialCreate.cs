using System;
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
            // an existing schema unchanged, so this step is harmless on a default SQL Server
            // database.
            migrationBuilder.EnsureSchema(
                name: "dbo");

            // Coding must be created before codingImage, whose foreign key points at this table.
            // Only latitude and longitude use decimal(12,8): four integer digits and eight
            // fraction digits. That covers ±180 degrees at 1e-8 resolution, and a value such as
            // 12345.0 overflows. Every other decimal column is decimal(18,2), which rounds to two
            // places. A null coordinate is allowed, for records without a position.
            migrationBuilder.CreateTable(
                name: "coding",
                schema: "dbo",
                columns: table => new
                {
                    codingId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    projectId = table.Column<int>(type: "int", nullable: false),
                    creator = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    created = table.Column<DateTime>(type: "datetime2", nullable: false),
                    deleted = table.Column<DateTime>(type: "datetime2", nullable: true),
                    editor = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    lastModified = table.Column<DateTime>(type: "datetime2", nullable: true),
                    createdAtLocation = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    deltaCreatedAt = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    eventUid = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    cjson = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    imageMetaAltitude = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    imageMetaAzimuth = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    latitude = table.Column<decimal>(type: "decimal(12,8)", precision: 12, scale: 8, nullable: true),
                    longitude = table.Column<decimal>(type: "decimal(12,8)", precision: 12, scale: 8, nullable: true),
                    imageFilename = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    imageGuid = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    imageMetaCourse = table.Column<int>(type: "int", nullable: true),
                    imageMetaExifTagID1 = table.Column<int>(type: "int", nullable: true),
                    imageMetaExifTagID2 = table.Column<int>(type: "int", nullable: true),
                    imageMetaExifTagID3 = table.Column<int>(type: "int", nullable: true),
                    imageMetaExifTagID4 = table.Column<int>(type: "int", nullable: true),
                    imageMetaExifTagID5 = table.Column<int>(type: "int", nullable: true),
                    imageMetaExifTagID6 = table.Column<int>(type: "int", nullable: true),
                    imageMetaExifTagID7 = table.Column<int>(type: "int", nullable: true),
                    imageMetaExifTagID8 = table.Column<int>(type: "int", nullable: true),
                    imageMetaExifTagID9 = table.Column<int>(type: "int", nullable: true),
                    imageMetaExifTagID10 = table.Column<int>(type: "int", nullable: true),
                    imageMetaItpcTagId1 = table.Column<int>(type: "int", nullable: true),
                    imageMetaItpcTagId2 = table.Column<int>(type: "int", nullable: true),
                    imageMetaItpcTagId3 = table.Column<int>(type: "int", nullable: true),
                    imageMetaItpcTagId4 = table.Column<int>(type: "int", nullable: true),
                    imageMetaItpcTagId5 = table.Column<int>(type: "int", nullable: true),
                    imageMetaItpcTagId6 = table.Column<int>(type: "int", nullable: true),
                    imageMetaItpcTagId7 = table.Column<int>(type: "int", nullable: true),
                    imageMetaItpcTagId8 = table.Column<int>(type: "int", nullable: true),
                    imageMetaItpcTagId9 = table.Column<int>(type: "int", nullable: true),
                    imageMetaItpcTagId10 = table.Column<int>(type: "int", nullable: true),
                    imageMetaMetaTagId1 = table.Column<int>(type: "int", nullable: true),
                    imageMetaMetaTagId2 = table.Column<int>(type: "int", nullable: true),
                    imageMetaMetaTagId3 = table.Column<int>(type: "int", nullable: true),
                    imageMetaMetaTagId4 = table.Column<int>(type: "int", nullable: true),
                    imageMetaMetaTagId5 = table.Column<int>(type: "int", nullable: true),
                    imageMetaMetaTagId6 = table.Column<int>(type: "int", nullable: true),
                    imageMetaMetaTagId7 = table.Column<int>(type: "int", nullable: true),
                    imageMetaMetaTagId8 = table.Column<int>(type: "int", nullable: true),
                    imageMetaMetaTagId9 = table.Column<int>(type: "int", nullable: true),
                    imageMetaMetaTagId10 = table.Column<int>(type: "int", nullable: true),
                    imageMetaSizeWidth = table.Column<int>(type: "int", nullable: true),
                    imageMetaSizeHeight = table.Column<int>(type: "int", nullable: true),
                    imageMetaContrast = table.Column<int>(type: "int", nullable: true),
                    imageMetaGamma = table.Column<int>(type: "int", nullable: true),
                    imageMetaDpiHorizontal = table.Column<int>(type: "int", nullable: true),
                    imageMetaDpiVertical = table.Column<int>(type: "int", nullable: true),
                    imageMetaColorType = table.Column<int>(type: "int", nullable: true),
                    imageMetaBitsPerPixel = table.Column<int>(type: "int", nullable: true),
                    imageMetaImageFormat = table.Column<int>(type: "int", nullable: true),
                    imageMetaImageQuality = table.Column<int>(type: "int", nullable: true),
                    imageMetaHomed = table.Column<int>(type: "int", nullable: true),
                    imageMetaElevation = table.Column<int>(type: "int", nullable: true),
                    imageMetaOverlaidTime = table.Column<int>(type: "int", nullable: true),
                    imageMetaPitch = table.Column<int>(type: "int", nullable: true),
                    status = table.Column<int>(type: "int", nullable: true),
                    codeExtra01 = table.Column<int>(type: "int", nullable: true),
                    codeExtra02 = table.Column<int>(type: "int", nullable: true),
                    codeExtra03 = table.Column<int>(type: "int", nullable: true),
                    codeExtra04 = table.Column<int>(type: "int", nullable: true),
                    codeExtra05 = table.Column<int>(type: "int", nullable: true),
                    codeExtra06 = table.Column<int>(type: "int", nullable: true),
                    codeExtra07 = table.Column<int>(type: "int", nullable: true),
                    codeExtra08 = table.Column<int>(type: "int", nullable: true),
                    codeExtra09 = table.Column<int>(type: "int", nullable: true),
                    codeExtra10 = table.Column<int>(type: "int", nullable: true),
                    extent1_1 = table.Column<int>(type: "int", nullable: true),
                    extent1_2 = table.Column<int>(type: "int", nullable: true),
                    extent2_1 = table.Column<int>(type: "int", nullable: true),
                    extent2_2 = table.Column<int>(type: "int", nullable: true),
                    latitude1_3cls1 = table.Column<int>(type: "int", nullable: true),
                    latitude1_3cls2 = table.Column<int>(type: "int", nullable: true),
                    latitude1_3cls3 = table.Column<int>(type: "int", nullable: true),
                    latitude1_3roadid = table.Column<int>(type: "int", nullable: true),
                    latitude1_3pos = table.Column<int>(type: "int", nullable: true),
                    samplingPick = table.Column<int>(type: "int", nullable: true),
                    samplingControl = table.Column<int>(type: "int", nullable: true),
                    imageCreationtime = table.Column<DateTime>(type: "datetime2", nullable: true)
                },
                constraints: table =>
                {
                    // This primary key is the principal column for FK_codingImage_coding_codingId,
                    // so it has to exist when codingImage is created below.
                    table.PrimaryKey("PK_coding", x => x.codingId);
                });

            // imageImportId is bigint without an identity annotation, so the caller assigns each
            // value, and a duplicate fails on insert. Nothing in this migration references this
            // table by foreign key.
            migrationBuilder.CreateTable(
                name: "imageImport",
                schema: "dbo",
                columns: table => new
                {
                    imageImportId = table.Column<long>(type: "bigint", nullable: false),
                    projectId = table.Column<int>(type: "int", nullable: false),
                    imageFolder = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    mvcYear = table.Column<int>(type: "int", nullable: false),
                    errorCode = table.Column<int>(type: "int", nullable: false),
                    destination = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    photolog_imagesCode = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    importDate = table.Column<DateTime>(type: "datetime2", nullable: true)
                },
                constraints: table =>
                {
                    // The key is on a caller-supplied bigint, so its values need not be
                    // sequential.
                    table.PrimaryKey("PK_imageImport", x => x.imageImportId);
                });

            // The project coordinates are decimal(18,2) and not null, so they round to two places,
            // for example 47.123456 is stored as 47.12. Here created and deleted are int, while on
            // coding they are datetime2. Code that reads both tables has to treat the two
            // differently.
            migrationBuilder.CreateTable(
                name: "project",
                schema: "dbo",
                columns: table => new
                {
                    projectId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    projectName = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    creator = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    editor = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    description = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    latitude = table.Column<decimal>(type: "decimal(18,2)", nullable: false),
                    longitude = table.Column<decimal>(type: "decimal(18,2)", nullable: false),
                    lastOpenedFileName = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    extra1 = table.Column<int>(type: "int", nullable: false),
                    created = table.Column<int>(type: "int", nullable: true),
                    lastOpenedFileLocation = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    deleted = table.Column<int>(type: "int", nullable: true),
                    lastModified = table.Column<DateTime>(type: "datetime2", nullable: true),
                    extra2 = table.Column<string>(type: "nvarchar(max)", nullable: false)
                },
                constraints: table =>
                {
                    // projectId is an identity column starting at 1 and stepping by 1. The
                    // projectId columns on coding and imageImport have no foreign key to it.
                    table.PrimaryKey("PK_project", x => x.projectId);
                });

            // userName carries no unique index or constraint, so the database accepts two rows
            // with the same name. Any uniqueness has to be enforced before insert. created and
            // deleted are not null, so every insert must supply both.
            migrationBuilder.CreateTable(
                name: "user",
                schema: "dbo",
                columns: table => new
                {
                    userId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    role = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    userName = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    passwordHash = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    created = table.Column<int>(type: "int", nullable: false),
                    deleted = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    // userId is an identity column starting at 1 and stepping by 1, and the
                    // database assigns it on insert.
                    table.PrimaryKey("PK_user", x => x.userId);
                });

            // codingImageId has no identity annotation, so every insert must supply its own value,
            // and a repeated value is rejected by the primary key. imageName holds at most 20
            // characters, and a longer name fails when saved instead of being stored.
            // imageImportId here is int and has no foreign key, so the database does not check it
            // against imageImport.
            migrationBuilder.CreateTable(
                name: "codingImage",
                schema: "dbo",
                columns: table => new
                {
                    codingImageId = table.Column<int>(type: "int", nullable: false),
                    codingId = table.Column<int>(type: "int", nullable: false),
                    imageImportId = table.Column<int>(type: "int", nullable: false),
                    imageName = table.Column<string>(type: "nvarchar(20)", maxLength: 20, nullable: false),
                    imageDate = table.Column<DateTime>(type: "datetime2", nullable: false)
                },
                constraints: table =>
                {
                    // codingImageId alone is the key, so one coding row can own any number of
                    // codingImage rows.
                    table.PrimaryKey("PK_codingImage", x => x.codingImageId);
                    // No onDelete action is given, so the migration builder's default of no action
                    // applies. Deleting a coding row that still has codingImage rows fails until
                    // those rows are removed first. The nullable deleted column on coding allows
                    // marking a row instead of removing it.
                    table.ForeignKey(
                        name: "FK_codingImage_coding_codingId",
                        column: x => x.codingId,
                        principalSchema: "dbo",
                        principalTable: "coding",
                        principalColumn: "codingId");
                });
        }
    }
}
