/*
 * Contract for a component that loads features and returns them as a list.
 */
namespace FeatureMgr.Interfaces
{
    using Infrastructure.Models.FeatureMgr;
    using System.Collections.Generic;

    public interface IFeatureManager
    {
        void LoadFeatures();
        List<Feature> GetFeatureList();
    }
}
