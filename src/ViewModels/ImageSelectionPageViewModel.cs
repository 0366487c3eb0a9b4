using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Avalonia.Media.Imaging;
using System.Linq;
using System.IO;

namespace priveTia.ViewModels
{
    /**
     * <summary>
     *
     * Image Selection Page View Model
     *
     * <para>
     *
     * As the name indicates, this view model is used to manage the image selection page.
     *
     * It will allow the user to choose the initial and final photos of the corresponding road segment.
     *
     *</para>
     *</summary>
     */
    public partial class ImageSelectionPageViewModel : ViewModelBase
    {
        public bool isFirstPhotoSelected = false;
        public bool isLastPhotoSelected = false;

        [ObservableProperty]
        private Bitmap? mainImage;

        // The photo shown before is released once another takes its place.
        partial void OnMainImageChanged(Bitmap? oldValue, Bitmap? newValue) => oldValue?.Dispose();

        [ObservableProperty]
        private string? firstImage;

        [ObservableProperty]
        private string? lastImage;

        private int selectedIndex;

        /// <summary>
        /// Index of the selected photo.
        /// </summary>
        public int SelectedIndex
        {
            get => selectedIndex;
            // Every assignment reloads the photo, even when the index does not change.
            set
            {
                SetProperty(ref selectedIndex, value);
                // SetProperty already raises the change when the value differs; this extra call
                // raises it again, even for an unchanged value.
                OnPropertyChanged(nameof(SelectedIndex));
                // Loads from SelectedPhoto, not from the new index, so the shown image follows
                // whatever SelectedPhoto holds at this moment.
                loadPhoto();
            }
        }

        [ObservableProperty]
        private PhotoInfo? selectedPhoto;

        // The list sets SelectedIndex before SelectedPhoto, so a clicked photo is loaded here.
        partial void OnSelectedPhotoChanged(PhotoInfo? value) => loadPhoto();

        /// <summary>
        /// List of information about the photos of a APD_CAM folder.
        /// </summary>
        public ObservableCollection<PhotoInfo> photoList { get; set; }

        /// <summary>
        /// Command to change to the next photo.
        /// </summary>
        public RelayCommand nextPhoto { get; }

        /// <summary>
        /// Command to change to the previous photo.
        /// </summary>
        public RelayCommand prevPhoto { get; }

        /// <summary>
        /// Select after first photo the current selected photo's index.
        /// </summary>
        public int tempSelectedIndex = 0;

        /// <summary>
        /// Select after first photo the current selected photo.
        /// </summary>
        public PhotoInfo? tempSelectedPhoto;

        /// <summary>
        /// Path of the folder where the photos are located.
        /// </summary>
        public string? folderPath;

        /// <summary>
        /// ViewModel constructor method.
        /// </summary>
        public ImageSelectionPageViewModel()
        {
            photoList = new ObservableCollection<PhotoInfo>();

            nextPhoto = new RelayCommand(NextPhoto);
            prevPhoto = new RelayCommand(PreviousPhoto);

            // Runs before folderPath is set; with SelectedPhoto still null, loadPhoto does nothing
            // here.
            SelectedIndex = 0;
        }

        /// <summary>
        /// Load the photos list from a APD_CAM folder.
        /// </summary>
        /// <param name="camPath">Path of a APD_CAM sector folder.</param>
        public void loadPhotosList(string camPath)
        {
            folderPath = camPath;
            SelectedIndex = 0;
            // Files are added to the existing list, so calling this again for another folder
            // appends after the earlier photos instead of replacing them.
            // Sorted by name, i.e. by odometer, as Windows lists them; other systems list files unordered.
            foreach (var file in Directory.GetFiles(camPath).Order(System.StringComparer.Ordinal))
            {
                photoList.Add(new PhotoInfo(Path.GetFileName(file)));
            }

            // A first or last image already chosen by the user is kept; otherwise the list ends
            // become the defaults. An empty folder leaves them and the shown photo empty.
            if (!isFirstPhotoSelected)
                FirstImage = photoList.FirstOrDefault()?.fileName;

            if (!isLastPhotoSelected)
                LastImage = photoList.LastOrDefault()?.fileName;

            // Always shows the first file, whatever SelectedIndex points to.
            if (photoList.Count > 0)
                MainImage = new Bitmap(Path.Combine(camPath, photoList.First().fileName));
        }

        /// <summary>
        /// Load a photo from the sector folder.
        /// </summary>
        public void loadPhoto()
        {
            if (SelectedPhoto != null)
            {
                // folderPath is only set by loadPhotosList, so a photo selected before that call
                // has no folder to combine with.
                MainImage = new Bitmap(Path.Combine(folderPath, SelectedPhoto.fileName));
            }
        }

        /// <summary>
        /// Change to the next photo.
        /// </summary>
        private void NextPhoto()
        {
            // With 10 photos, the index stops at 9; on an empty list, Count - 1 is -1 and nothing
            // moves.
            if (SelectedIndex < photoList.Count - 1)
            {
                SelectedIndex++;
                // The SelectedIndex setter has already called loadPhoto, so the image is decoded
                // twice per step.
                loadPhoto();
            }
        }

        /// <summary>
        /// Change to the previous photo.
        /// </summary>
        private void PreviousPhoto()
        {
            if (SelectedIndex > 0)
            {
                SelectedIndex--;
                loadPhoto();
            }
        }

        /// <summary>
        /// Select the first photo and save it temp.
        /// </summary>
        public void SetFirstImage()
        {
            // Requires a selected photo; with SelectedPhoto null this throws.
            FirstImage = SelectedPhoto.fileName;
            isFirstPhotoSelected = true;
        }

        /// <summary>
        /// Select the last photo and save it temp.
        /// </summary>
        public void SetLastImage()
        {
            LastImage = SelectedPhoto.fileName;
            isLastPhotoSelected = true;
        }

        /// <summary>
        /// Temp the selected photo and it's index in order to show it on the corresponding input, in this case input of the first or last photo.
        /// </summary>
        public void SetTemps()
        {
            tempSelectedIndex = SelectedIndex;
            tempSelectedPhoto = SelectedPhoto;
        }
    }

    public record PhotoInfo(string fileName);
}
