using Avalonia.Controls;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Storage;
using priveTia.Messaging.Requests;
using priveTia.Messaging.Responses;
using priveTia.Models.DTOs;
using priveTia.Models.Entities;
using priveTia.Services.Infrastructure;
using priveTia.Services.Persistence;
using priveTia.ViewModels.Data.Networks;
using priveTia.ViewModels.Observable;
using priveTia.ViewModels.RecycleBins;
using priveTia.Views.Windows;
using SharpKml.Dom;
using priveTia.Services;
using priveTia.Services.Business;
using priveTia.ViewModels.Reports;
using priveTia.Views.Reports;

namespace priveTia.Views
{
    public partial class CodingPageView : UserControl
    {
        /// <summary>
        /// Markup bindings are compiled against ProgressController, so this view's DataContext must
        /// be one for them to resolve.
        /// </summary>
        public CodingPageView()
        {
            // Builds the markup's controls; SegOutline and the status text exist only after this
            // call.
            InitializeComponent();
        }
    }
}
