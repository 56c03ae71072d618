// Stand-in for the Windows Runtime's Windows.ApplicationModel.Package: the running app's package
// identity. Its version is the version of the program's own entry assembly; a process without
// one has no identity, and Current throws as it does for an unpackaged app.
using System;
using System.Reflection;

namespace Windows.ApplicationModel
{
    public sealed class Package
    {
        public static Package Current
        {
            get
            {
                Assembly entry = Assembly.GetEntryAssembly() ?? throw new InvalidOperationException("The process has no package identity.");
                return new Package(entry.GetName().Version);
            }
        }

        public PackageId Id { get; }

        private Package(Version version)
        {
            Id = new PackageId(new PackageVersion
            {
                Major = (ushort)version.Major,
                Minor = (ushort)version.Minor,
                Build = (ushort)version.Build,
                Revision = (ushort)version.Revision
            });
        }
    }

    public sealed class PackageId
    {
        public PackageVersion Version { get; }

        internal PackageId(PackageVersion version)
        {
            Version = version;
        }
    }

    public struct PackageVersion
    {
        public ushort Major;
        public ushort Minor;
        public ushort Build;
        public ushort Revision;
    }
}
