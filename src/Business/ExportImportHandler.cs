/*
 * Moves a project between this installation and a zip archive. ExecuteExport loads a project with
 * its codings and image records and writes them as three JSON files into a folder named after the
 * section and kilometre range. OutputCamFolders then copies the image files into CAM 1 and CAM 2
 * below that folder, and ExecuteExport zips the folder and removes it. Import runs the other way:
 * it unpacks into a temp folder, inserts the project and codings under new database keys, builds a
 * project folder, records it as the project's path and copies the camera images there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using priveTia.DTO;
using System.IO;
using priveTia.Helper;
using Newtonsoft.Json;
using System.IO.Compression;
using Serilog;
using System.Globalization;

namespace priveTia.Business
{
    class ExportImportHandler
    {


        /// <summary>
        /// Filled by ExecuteExport and serialized from there; Import works on local variables of
        /// the same names and leaves these untouched.
        /// </summary>
        private Project project;
        private List<Coding> codingList;
        private List<CodingImage> codingImagesList;
        /// <summary>
        /// Chooses the target folder of OutputCamFolders: the configured export path, or the
        /// Projects folder under the user's application data, where the folder name also carries
        /// the survey date.
        /// </summary>
        public enum CamFolderOption
        {
            OptionExport,
            OptionImport
        }
        /// <summary>
        /// Makes the section name usable as one folder name: a section "BR.101\A/B" becomes
        /// "BR,101AB", so no dot, backslash or slash splits the path.
        /// </summary>
        private static string SanitizePath(string path)
        {
            // Replace dots with commas and remove backslashes and slashes
            return path.Replace(".", ",").Replace("\\", "").Replace("/", "");
        }

        /// <summary>
        /// Returns path unchanged when its full form lies inside baseFolder, else throws
        /// IOException. The separator appended to the root keeps a sibling with a longer name out:
        /// with base C:\Exports, C:\ExportsOld\x fails because the prefix tested is C:\Exports\.
        /// Case is ignored in the test.
        /// </summary>
        private static string EnsureWithinFolder(string baseFolder, string path)
        {
            var root = Path.GetFullPath(baseFolder);
            if (!root.EndsWith(Path.DirectorySeparatorChar))
            {
                root += Path.DirectorySeparatorChar;
            }
            if (!Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase))
            {
                throw new IOException("Section folder lies outside of " + baseFolder);
            }
            return path;
        }

        /// <summary>
        /// Streams one file into a new one. CreateNew makes the copy throw IOException when the
        /// destination already exists, so the target folder must not hold a file of that name.
        /// </summary>
        private static async Task CopyFileAsync(string sourceFile, string destinationFile)
        {
            using (var sourceStream = new FileStream(sourceFile, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, FileOptions.SequentialScan | FileOptions.Asynchronous))
            using (var destinationStream = new FileStream(destinationFile, FileMode.CreateNew, FileAccess.Write, FileShare.None, 4096, FileOptions.SequentialScan | FileOptions.Asynchronous))
            {
                await sourceStream.CopyToAsync(destinationStream);
            }
        }

        /// <summary>
        /// Copies the image files named in codingImagesList from the CAM folders of
        /// project.ProjectPath into CAM 1 and CAM 2 of a target folder, creating those first, and
        /// returns the target path. Type 1 reads and writes CAM 1 and Type 2 reads and writes CAM
        /// 2. An image of any other Type is not copied, nor is one whose file sits only in the
        /// other camera's folder.
        /// </summary>
        public static async Task<string> OutputCamFolders(List<CodingImage> codingImagesList, CamFolderOption ExportImport, Project project)
        {
            string exportFolderPath;
            if (ExportImport == CamFolderOption.OptionExport)
            {
                // This is the same name ExecuteExport builds, so the images join the JSON files:
                // section BR.101 with km 10 to 25 gives BR,101-10-25 under the export path.
                var exportBase = ConfigManager.GetExportPath();
                exportFolderPath = EnsureWithinFolder(exportBase, Path.Combine(exportBase,
                                                   $"{SanitizePath(project.Section)}-{project.KmStart}-{project.KmEnd}"));
            }
            else
            {
                // The import name adds the first coding's survey date as dd-MM-yyyy. First throws
                // when the project has no codings, and Value throws when that date is null.
                var projectsBase = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                                                   "Zendarex", "iRap", "Projects");
                exportFolderPath = EnsureWithinFolder(projectsBase, Path.Combine(projectsBase,
                              $"{SanitizePath(project.Section)}-{project.KmStart}-{project.KmEnd}-{CrudHelper.FindCodingsByProject(project.ProjectId.Value, false).Select(coding => coding.RoadSurveyDate).First().Value.ToString("dd-MM-yyyy", CultureInfo.InvariantCulture)}"));
            }
            // CreateDirectory also creates the target folder itself and leaves folders that
            // already exist as they are.
            Directory.CreateDirectory(Path.Combine(exportFolderPath, "CAM 1"));
            Directory.CreateDirectory(Path.Combine(exportFolderPath, "CAM 2"));

            foreach (var coding in codingImagesList)
            {
                // The check is per image: a record with no file in either camera folder is
                // skipped, and the images after it are still copied.
                if (!System.IO.Path.Exists(Path.Combine(project.ProjectPath, "CAM 1", coding.ImageName)) && !System.IO.Path.Exists(Path.Combine(project.ProjectPath, "CAM 2", coding.ImageName)))
                {
                    // This image does not exist; the export carries its record only
                    continue;
                }
                if (coding.Type == 1 && System.IO.Path.Exists(Path.Combine(project.ProjectPath, "CAM 1", coding.ImageName)))
                {
                    await CopyFileAsync(Path.Combine(project.ProjectPath, "CAM 1", coding.ImageName), Path.Combine(exportFolderPath, "CAM 1", coding.ImageName));
                }
                else if (coding.Type == 2 && System.IO.Path.Exists(Path.Combine(project.ProjectPath, "CAM 2", coding.ImageName)))
                {
                    await CopyFileAsync(Path.Combine(project.ProjectPath, "CAM 2", coding.ImageName), Path.Combine(exportFolderPath, "CAM 2", coding.ImageName));
                }
            }
            return exportFolderPath;
        }

        public async Task ExecuteExport(int projID)
        {
            project = CrudHelper.GetProjectById(projID);
            codingList = await CrudHelper.LoadProjectCodings(projID);
            codingImagesList = await CrudHelper.FindCodingImagesByProjectId(projID);
            var exportFolderPath = Path.Combine(ConfigManager.GetExportPath(),
                                                $"{SanitizePath(project.Section)}-{project.KmStart}-{project.KmEnd}");

            if (!Directory.Exists(exportFolderPath))
            {
                Directory.CreateDirectory(exportFolderPath);
            }


            // Serialize each list to JSON
            var projectJson = JsonConvert.SerializeObject(project, Formatting.Indented);
            await File.WriteAllTextAsync(Path.Combine(exportFolderPath, "project.json"), projectJson);

            var codingListJson = JsonConvert.SerializeObject(codingList, Formatting.Indented);
            await File.WriteAllTextAsync(Path.Combine(exportFolderPath, "codingList.json"), codingListJson);

            var codingImagesListJson = JsonConvert.SerializeObject(codingImagesList, Formatting.Indented);
            await File.WriteAllTextAsync(Path.Combine(exportFolderPath, "codingImagesList.json"), codingImagesListJson);

            // The images go to the camera folders of the folder that is zipped, under the export
            // folder of the settings.
            await OutputCamFolders(codingImagesList, CamFolderOption.OptionExport, project);


            // Create the ZIP file, in place of the one an earlier export of this section left
            File.Delete(exportFolderPath + ".zip");
            // CreateFromDirectory throws when the zip already exists, hence the delete before it;
            // File.Delete does nothing when there is no such file. The archive holds the folder's
            // contents at its root, which is where Import reads project.json and the CAM folders.
            ZipFile.CreateFromDirectory(exportFolderPath, exportFolderPath + ".zip");

            // Delete the temporary files
            Directory.Delete(exportFolderPath, true);

            
        }
        public async Task<Project?> Import(string zipFilePath)
        {
            // A single fixed temp folder under application data; it is emptied first and removed
            // at the end, so an import never reads files left by an earlier one.
            var tempFolderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                                                  "temp");

            try
            {
                // Ensure the temporary folder exists and is empty
                if (Directory.Exists(tempFolderPath))
                {
                    Directory.Delete(tempFolderPath, true);
                }
                Directory.CreateDirectory(tempFolderPath);

                // Extract the zip file into the temp folder asynchronously
                await Task.Run(() => ZipFile.ExtractToDirectory(zipFilePath, tempFolderPath));

                // Read project.json
                var projectJson = await File.ReadAllTextAsync(Path.Combine(tempFolderPath, "project.json"));
                var project = JsonConvert.DeserializeObject<Project>(projectJson);
                // Clearing the exported key lets the save give the project a new one, which the
                // codings below then take as their ProjectId.
                project.ProjectId = null;
                await CrudHelper.dbCtx.AddAsync(project);
                await CrudHelper.dbCtx.SaveChangesAsync();


                // Maps each exported coding key to the key its copy received, so the image records
                // can be relinked.
                var codingIdMap = new Dictionary<int?, int?>();

                // Read and insert codings
                var codingList = JsonConvert.DeserializeObject<List<Coding>>(await File.ReadAllTextAsync(Path.Combine(tempFolderPath, "codingList.json")));
                foreach (var coding in codingList)
                {
                    var json = JsonConvert.SerializeObject(coding);
                    // A JSON round trip builds a second instance with the same values, ImagesCam
                    // included, so the copy is added to the context while the object read from the
                    // file stays as it was.
                    var newCoding = JsonConvert.DeserializeObject<Coding>(json);
                    newCoding.CodingId = null;
                    // Its images come along in ImagesCam and take the new key on save, as on
                    // project creation, so they never clash with the exported rows still tracked.
                    foreach (var image in newCoding.ImagesCam) image.CodingId = null;
                    newCoding.ProjectId= project.ProjectId.Value;
                    await CrudHelper.dbCtx.AddAsync(newCoding);
                    // Saving after each coding makes its new CodingId known at once for the map;
                    // if an exported key repeats, the map keeps the key of the last copy.
                    await CrudHelper.dbCtx.SaveChangesAsync();
                    codingIdMap[coding.CodingId] = newCoding.CodingId;
                    
                }

                var codingImagesList = JsonConvert.DeserializeObject<List<CodingImage>>(await File.ReadAllTextAsync(Path.Combine(tempFolderPath, "codingImagesList.json")));
                foreach (var codingImage in codingImagesList)
                {
                    int? mappedCodingId;
                    // For an exported key that is absent from the map, TryGetValue leaves
                    // mappedCodingId null and the record keeps its values. A record whose key is
                    // found gets the new key and the tracked Coding that has that key.
                    codingIdMap.TryGetValue(codingImage.CodingId, out mappedCodingId);
                    if (mappedCodingId != null)
                    {
                        codingImage.CodingId = codingIdMap[codingImage.CodingId];
                        codingImage.Coding = await CrudHelper.dbCtx.Codings.FindAsync(mappedCodingId);
                    }
                }
                await CrudHelper.dbCtx.SaveChangesAsync();
                // Construct the new project folder path
                var projectsBasePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                                                           "Zendarex", "iRap", "Projects");
                // The name is built like the import target of OutputCamFolders, from the new
                // project's codings, e.g. BR,101-10-25 followed by the first survey date as
                // dd-MM-yyyy. A project without codings throws here, and the import returns null.
                var projectFolderPath = EnsureWithinFolder(projectsBasePath, Path.Combine(projectsBasePath,
                                       $"{SanitizePath(project.Section)}-{project.KmStart}-{project.KmEnd}-{CrudHelper.FindCodingsByProject(project.ProjectId.Value, false).Select(coding => coding.RoadSurveyDate).First().Value.ToString("dd-MM-yyyy", CultureInfo.InvariantCulture)}"));

                // Ensure the new project folder exists and is empty
                if (Directory.Exists(projectFolderPath))
                {
                    // A folder of the same name, such as one from importing the same archive
                    // before, is removed with its images, so the copies below start from empty
                    // folders.
                    Directory.Delete(projectFolderPath, true);
                }
                Directory.CreateDirectory(Path.Combine(projectFolderPath, "CAM 1"));
                Directory.CreateDirectory(Path.Combine(projectFolderPath, "CAM 2"));
                // ProjectPath is set on the row read back by key and saved, so the project points
                // at the folder its images are copied to.
                var projectFromDb = await CrudHelper.dbCtx.Projects.FindAsync(project.ProjectId);
                projectFromDb.ProjectPath = projectFolderPath;
                await CrudHelper.dbCtx.SaveChangesAsync();
                // Copy images from the camera folders of the temp directory asynchronously
                var filesCam1 = Directory.GetFiles(Path.Combine(tempFolderPath, "CAM 1"));
                var filesCam2 = Directory.GetFiles(Path.Combine(tempFolderPath, "CAM 2"));
                
                foreach (var imageFile in filesCam1)
                {
                    var fileName = Path.GetFileName(imageFile);
                    var destFile = Path.Combine(projectFolderPath, "CAM 1", fileName);
                    await CopyFileAsync(imageFile, destFile);
                    Console.WriteLine("Copied: " + fileName);
                }
                
                foreach (var imageFile in filesCam2)
                {
                    var fileName = Path.GetFileName(imageFile);
                    var destFile = Path.Combine(projectFolderPath, "CAM 2", fileName);
                    await CopyFileAsync(imageFile, destFile);
                    Console.WriteLine("Copied: " + fileName);
                }
                return project;
            }
            catch (Exception ex)
            {
                // Any failure in the steps above is logged and reaches the caller as a null result
                // instead of an exception.
                Log.Error(ex, "Error importing zip handler");
                return null;
            }
            finally
            {
                // Always delete the temporary folder after the operation completes
                if (Directory.Exists(tempFolderPath))
                {
                    Directory.Delete(tempFolderPath, true);
                }
            }
        }
    }
}
