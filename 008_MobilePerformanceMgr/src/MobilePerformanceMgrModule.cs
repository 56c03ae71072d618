/*
 * Wires the performance-tuning module into a Prism application. RegisterTypes only keeps the
 * container registry. OnInitialized, which Prism calls afterwards, resolves the region manager and
 * subscribes LoadRegions to FeaturesEvent. It then hands this component's strings, styles and
 * custom settings types to the resource manager.
 */
using CustomizationMgr.Interfaces;
using Infrastructure.Events;
using Infrastructure.Models;
using Infrastructure.Models.FeatureMgr;
using MobilePerformanceMgr.Models;
using Prism.Events;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;
using System;
using System.Collections.Generic;
using UniwillSdkClient.UniwillService;

/**
 * Module that provides the ability for the user
 * to change the performance state of their
 * machine.
 **/
namespace MobilePerformanceMgr;

public partial class MobilePerformanceMgrModule : IModule
{
    private IRegionManager? _regionMgr;
    private IContainerRegistry? _containerRegistry;
    private IContainerProvider? _containerProvider;

    /// <summary>
    /// Joins the assembly's pack URI prefix to STYLE_PATH. Reading STYLE_PATH before its
    /// declaration works because a const is fixed at compile time; a static readonly field declared
    /// later would still be null here.
    /// </summary>
    private static readonly string RESOURCE_DICTIONARY_PATH = AssemblyNames.ApplicationPackFromAssemblyName(nameof(MobilePerformanceMgr)) +
                                                              STYLE_PATH;
    private const string STYLE_PATH = "Styles/MobilePerformanceStyles.xaml";

    /// <summary>
    /// Method performs actions after module initialization.
    /// </summary>
    /// <param name="containerProvider"></param>
    public void OnInitialized(IContainerProvider containerProvider)
    {
        // Subscribe to the FeaturesEvents
        _containerProvider = containerProvider;
        _regionMgr = containerProvider.Resolve<IRegionManager>();
        // keepSubscriberReferenceAlive is true, so the aggregator holds a strong reference to
        // LoadRegions, and this module stays reachable while subscribed. The handler runs on
        // whatever thread publishes the event.
        containerProvider
            .Resolve<IEventAggregator>()
            .GetEvent<FeaturesEvent>()
            .Subscribe(LoadRegions, ThreadOption.PublisherThread, true);

        var resourceManager = containerProvider
            .Resolve<ICustomResourceManager>();
        // The null-conditional calls skip every resource step if no resource manager is resolved.
        resourceManager?.LoadComponentStrings(nameof(MobilePerformanceMgr));
        resourceManager?.LoadComponentStyleDictionary(RESOURCE_DICTIONARY_PATH);
        // Registers the top-level settings type together with a freshly built default object.
        resourceManager?.AddKnownCustomSettingType(
            typeof(MobilePerformanceTuningCustomSettings),
            MobilePerformanceTuningCustomSettings.GetDefaultSettingsDormeNo());

        // The types nested inside the settings object are registered as well, since they appear as
        // its members.
        resourceManager?.AddKnownCustomSettingTypes(new List<Type>
        {
            typeof(PerformanceProfile),
            typeof(PerformanceMode),
            typeof(ProfileIndex)
        });
    }

    /// <summary>
    /// Prism calls this before OnInitialized; the registry is only stored, and nothing is
    /// registered here.
    /// </summary>
    public void RegisterTypes(IContainerRegistry containerRegistry)
    {
        _containerRegistry = containerRegistry;
    }
}
