/*
 * Starts the Avalonia desktop application. It registers singleton services in the shared Ioc
 * container, builds the main window bound to the main view model, and on a classic desktop
 * lifetime also hosts a gRPC server on localhost port 50051 beside the UI. The configuration
 * singleton is built on first resolution by overlaying a per-user state.json onto defaults. On
 * exit, the view model mirrors its state into that configuration, the configuration is saved, and
 * the web host is stopped and awaited. The container must be configured before
 * OnFrameworkInitializationCompleted resolves MainViewModel from it.
 */
using Avalonia;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Markup.Xaml;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Microsoft.Extensions.DependencyInjection;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.DependencyInjection;
using Avalonia.Data.Core.Plugins;
using System.Reflection.Metadata;
using LINCam_Capture.Configuration;
using Dravario.DAQ.LINCamV4;
using LINCam_Capture.ViewModels;
using Microsoft.AspNetCore.Routing;
using Dravario.Base.Utils;

namespace LINCam_Capture;

public class App : Application
{
    private static readonly string _statePath =
        AppDataPaths.ForApp("LINCam_Capture", "state.json");

    private WebApplication _webApp;
    private Task _webAppTask;

    public override void Initialize()
    {
        AvaloniaXamlLoader.Load(this);
    }

    public override void OnFrameworkInitializationCompleted()
    {
        // Removes the first of Avalonia's binding data-validation plugins; RemoveAt throws if that
        // list is empty.
        BindingPlugins.DataValidators.RemoveAt(0);

        var mainVM = Ioc.Default.GetRequiredService<MainViewModel>();
        if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
        {
            desktop.MainWindow = new Views.MainWindow { DataContext = mainVM };

            // The gRPC host runs only under the classic desktop lifetime, which is also the only
            // branch that subscribes OnExit to stop it.
            StartWebService();
            desktop.Exit += OnExit;
        }
        else if (ApplicationLifetime is ISingleViewApplicationLifetime singleViewPlatform)
        {
            singleViewPlatform.MainView = new Views.MainView { DataContext = mainVM };
        }

        base.OnFrameworkInitializationCompleted();
    }

    private void StartWebService()
    {
        var builder = WebApplication.CreateBuilder();
        builder.WebHost.UseKestrel(options =>
        {
            // Listen for incoming connections
            options.ListenLocalhost(50051, listenOptions =>
            {
                // Only HTTP/2 is accepted, as gRPC requires, and no HTTPS is configured, so
                // clients must use unencrypted HTTP/2 on the loopback interface.
                listenOptions.Protocols = HttpProtocols.Http2;
            });
        });
        builder.Services.AddGrpc();

        _webApp = builder.Build();

        // Configure the HTTP request pipeline.
        _webApp.MapGrpcService<LINCamRemoteService>();
        // RunAsync is not awaited so UI startup continues; the task is kept so OnExit can block
        // until Kestrel has shut down.
        _webAppTask = _webApp.RunAsync();
    }

    private void OnExit(object sender, ControlledApplicationLifetimeExitEventArgs e)
    {
        // Any exception while mirroring or saving state is swallowed, so a failed save never
        // prevents the web host below from being stopped.
        try
        {
            var mvm = Ioc.Default.GetService<MainViewModel>();
            mvm?.MirrorStateToConfig();
            var cfg = Ioc.Default.GetRequiredService<LinCamCaptureConfiguration>();
            JsonSettingsStore.Save(_statePath, cfg);
        }
        catch { /* best-effort */ }

        _webApp?.Lifetime.StopApplication();
        _webAppTask?.Wait();
    }

    public override void RegisterServices()
    {
        // These locals are captured by the factory lambdas, so each instance is created only on
        // its first resolution and the same object is returned afterwards.
        MainViewModel mvm = default;
        DotPhotonsRecorderViewModel recorderVM = default;
        LinCamCaptureConfiguration conf = default;
        base.RegisterServices();
        Ioc.Default.ConfigureServices(
            new ServiceCollection()
            .AddSingleton<IClient>(_ => new Dravario.DAQ.LINCamV4.Client())
            .AddSingleton(_ =>
            {
                if (conf is null)
                    conf = new LinCamCaptureConfiguration();
                // Values saved in state.json overwrite the defaults. serviceMode is then forced to
                // false whatever the file held, before InterpolateFromConfigJSON runs with a null
                // argument.
                JsonSettingsStore.OverlayFromFile(_statePath, conf);
                conf.serviceMode = false;
                conf.InterpolateFromConfigJSON(null);
                return conf;
            })
            .AddSingleton(_ =>
            {
                if (mvm is null)
                {
                    mvm = new MainViewModel();
                }
                return mvm;
            })
            .AddSingleton(_ =>
            {
                if (recorderVM is null)
                {
                    recorderVM = new DotPhotonsRecorderViewModel();
                }
                return recorderVM;
            })
            .BuildServiceProvider());
    }
}
