/*
 * Finds the per-user profile folder under local application data and starts .NET multicore JIT
 * profile recording in an Optimizations subfolder of it. Every method derives its path from
 * GetProfileFolderPath, which creates the profile folder each time it is called.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime;

namespace Infrastructure.Models
{
    public static class ApplicationConstants
    {
        //APPLICATION INSTALLATION DIRECTORY
        public static readonly string ASSEMBLY_PATH = Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location);
        //APPLICATION NAME USED FOR PROFILE FOLDER CREATION
        public const string NUC_SOFTWARE_FOLDER = "NucSoftwareStudio";

        /// <summary>
        /// Paths are joined by plain concatenation, since Path.Combine with one argument returns it
        /// unchanged. That is why the backslashes at both ends are needed: profile folder +
        /// \Optimizations\ + Startup.Profile.
        /// </summary>
        private const string OPTIMIZED_MULTICORE_JIT_DIRECTORY = "\\Optimizations\\";
        private const string OPTIMIZED_MULTICORE_JIT_FILENAME = "Startup.Profile";

        public static string GetProfileFolderPath()
        {
            string profileFolderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), NUC_SOFTWARE_FOLDER);
            // CreateDirectory does nothing when the folder already exists, so repeated calls still
            // return the same path.
            Directory.CreateDirectory(profileFolderPath);
            return profileFolderPath;
        }

        public static void CreateOptimizationsFolderWithMulticoreJIT()
        {
            //CREATE OPTIMIZATION DIRECTORY FOR MULTICORE JIT .PROFILE FILE WITHIN THE PROFILE FOLDER
            string optimizationsFolder = Path.Combine(GetProfileFolderPath() + OPTIMIZED_MULTICORE_JIT_DIRECTORY);
            // SetProfileRoot must run before StartProfile, which records to the named file inside
            // that root.
            Directory.CreateDirectory(optimizationsFolder);

            //SET THE MULTICORE JIT FILE AT RUNTIME
            ProfileOptimization.SetProfileRoot(optimizationsFolder);

            //BEGIN THE OPTIMIZATION .PROFILE RECORDING
            ProfileOptimization.StartProfile(OPTIMIZED_MULTICORE_JIT_FILENAME);
        }

        public static bool OptimizationsFileExists()
        {
            // The check does not create the Optimizations folder, although GetProfileFolderPath
            // still creates the profile folder itself.
            string optimizationsDirectory = Path.Combine(GetProfileFolderPath() + OPTIMIZED_MULTICORE_JIT_DIRECTORY);
            string multiCoreJitFile = Path.Combine(optimizationsDirectory + OPTIMIZED_MULTICORE_JIT_FILENAME);
            return Directory.Exists(optimizationsDirectory) && File.Exists(multiCoreJitFile);
        }
    }
}
