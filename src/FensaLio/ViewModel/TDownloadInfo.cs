/*
 * Holds plain data for a language entry and observable download state for data binding.
 */
using System.Net.Http.Json;
using System.Text.Json;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using LocalizationResourceManager.Maui;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls.Internals;
using FensaLio.Repositories;
using FensaLio.Services;
using lorbetro.lib;

namespace FensaLio.ViewModel;

/// <summary>
/// A language entry. Installed, not-installed and update states are separate flags set
/// independently, and langPercentage is kept as text.
/// </summary>
public class TLanguage
{
    public string langId { get; set; }
    public string langName { get; set; }
    public string langFlag { get; set; }
    public bool langInstalled { get; set; }
    public bool langNotInstalled { get; set; }
    public bool langHasUpdate { get; set; }
    public string langPercentage { get; set; }

}

public partial class TDownloadInfo : ObservableObject
{
    [ObservableProperty]
    bool isDownloading = false;

    [ObservableProperty]
    string downloadLabel = "Set me";

    [ObservableProperty]
    double downloadProgress;
}
