/*
 * Contract for a client that returns the list of supported features.
 */
namespace FeatureMgr.Interfaces
{
    using Infrastructure.Models.FeatureMgr;
    using System.Collections.Generic;

    public interface IWmiClient
    {
        List<Feature> GetSupportedFeatures();
    }
}
