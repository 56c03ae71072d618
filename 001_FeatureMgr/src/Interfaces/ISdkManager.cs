/*
 * Contract exposing the SDK chosen for this device and the features it supports.
 */
namespace FeatureMgr.Interfaces
{
    using Infrastructure.Models.FeatureMgr;
    using FeatureMgr.Enums;
    using System.Collections.Generic;

    public interface ISdkManager
    {
        SdkType Sdk { get; }
        List<Feature> SupportedFeatures { get; }
    }
}
