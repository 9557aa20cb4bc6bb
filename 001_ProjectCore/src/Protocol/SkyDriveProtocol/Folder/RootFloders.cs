/*
 * Maps fixed keys of a serialized object onto named root folders through DataMember names. A key
 * absent from the data leaves its property null, and the property names, not the keys, are what
 * callers use.
 */
using System.Runtime.Serialization;
using ProjectCore.Model;

namespace ProjectCore.Protocol.SkyDriveProtocol.Folder
{
    [DataContract]
    public class RootFloders
    {
        [DataMember(Name = "1_0")]
        public FloderInfo MyFile { get; set; }

        [DataMember(Name="2_0")]
        public FloderInfo MyDocument { get; set; }

        [DataMember(Name = "3_0")]
        public FloderInfo MyPhoto { get; set; }

        [DataMember(Name = "4_0")]
        public FloderInfo MyMusic { get; set; }

        [DataMember(Name = "9_0")]
        public FloderInfo MyVideo { get; set; }

        [DataMember(Name="0_0")]
        public FloderInfo SourceSpace { get; set; }

    }
}
