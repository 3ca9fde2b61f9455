/*
 * Exercises utility classes through round trips: an XML document is built, saved into a temporary
 * folder, read back and queried through typed attribute getters, while DES, MD5 and a server reply
 * parser are checked against fixed inputs. A registry value is written and read under a unique
 * key, and a CRC32 is captured from trace output while an assembly checksum check is made to fail.
 * The tests that write files or keys remove them afterwards, the XML one through TempDir's
 * disposal.
 */
using System.IO;
using JtBackupAndRestore;
using JtWebDogNet;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    public class PelviZoUtilityTests
    {
        [Fact]
        public void XmlFileWithNestedNodesAndTypedAttributesReadsBack()
        {
            using (var dir = new TempDir())
            {
                var xml = new XmlOperation();
                Assert.Null(xml.GetRootNode());
                Assert.True(xml.CreateRootNode("Root"));
                // A document holds one root, so a second CreateRootNode call is refused and
                // returns false.
                Assert.False(xml.CreateRootNode("Again"));
                XmlOperationNode item = xml.GetRootNode().AddChildNode("Item");
                item.SetAttribute("name", "a");
                item.SetAttribute("checked", "1");
                item.SetAttribute("count", "7");
                item.SetAttribute("ratio", "0.5");
                item.AddChildNode("File").SetInnerText("x.txt");
                xml.GetRootNode().AddChildNode("Item").SetAttribute("name", "b");
                Assert.True(xml._Save(dir.File("s.xml")));

                var back = new XmlOperation();
                // Reading a file that does not exist reports false instead of throwing.
                Assert.False(back._ReadFile(dir.File("missing.xml")));
                Assert.True(back._ReadFile(dir.File("s.xml")));
                XmlOperationNode root = back.GetRootNode();
                Assert.Equal("Root", root.GetName());
                Assert.Equal(2, root.GetChildNodes("Item").Count);
                // Finds the child whose "name" attribute equals "a", here the first Item.
                XmlOperationNode a = root.GetChildAsAttributeValue("name", "a");
                // The default's type picks the getter, which parses the stored text; "1" reads as
                // true.
                Assert.True(a.GetAttribute("checked", false));
                Assert.Equal(7, a.GetAttribute("count", 0));
                Assert.Equal(0.5, a.GetAttribute("ratio", 0.0));
                Assert.Equal(3, a.GetAttribute("missing", 3));
                Assert.Equal(1, a.GetAttribute("name", 1));        // not a number: the default
                Assert.Equal("x.txt", a.GetChildNode("File").GetInnerText());
                Assert.Equal("Root", a.GetParentNode().GetName());
                // RemoveChildNode returns true for an existing child; ClearAllChilds then drops
                // the one left.
                Assert.True(root.RemoveChildNode(root.GetChildAsAttributeValue("name", "b")));
                root.ClearAllChilds();
                Assert.Empty(root.GetChildNodes());

                var named = new XmlOperation();
                named.GetRootNode("Named").AddChildNode("Item");
                // The list ModalCloser.Run returns must be empty, so saving and reading must not
                // raise a window; the reused reader then sees the new file.
                Assert.Empty(ModalCloser.Run(() => { named._Save(dir.File("n.xml")); back._ReadFile(dir.File("n.xml")); }));
                Assert.Single(back.GetRootNode().GetChildNodes("Item"));
            }
        }

        [Fact]
        public void DesMd5AndReplyParsingRoundTrip()
        {
            // Non-ASCII text checks that the encoding survives the round trip; the result is
            // uppercase hex.
            string secret = DESEncrypt.Encrypt("密码 pass");
            Assert.Matches("^[0-9A-F]+$", secret);
            Assert.Equal("密码 pass", DESEncrypt.Decrypt(secret));
            // A different key yields different ciphertext for the same text.
            Assert.NotEqual(secret, DESEncrypt.Encrypt("密码 pass", "other key"));
            Assert.Equal("", DESEncrypt.Decrypt(""));

            // The well-known MD5 digest of "abc"; the 16-digit form is characters 8 through 23 of
            // the 32-digit one.
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", Md5Helper.Encrypt("abc", 32));
            Assert.Equal("3cd24fb0d6963f7d", Md5Helper.Encrypt("abc", 16));

            // The reply is comma-separated key=value pairs; the info and data values come back
            // through the out parameters.
            JtUtils.AnalysisString("svrCode=0,info=success,data=token-1;\r\n", out string info, out string data);
            Assert.Equal("success", info);
            Assert.Equal("token-1", data);                // the last character is dropped
            // Input without those pairs leaves both outputs empty.
            JtUtils.AnalysisString("garbage", out info, out data);
            Assert.Equal("", info);
            Assert.Equal("", data);
        }

        [Fact]
        public void RegistryDataRoundTrip()
        {
            // A unique form name keeps runs apart and gives one subkey to delete afterwards.
            string form = "tests-" + System.Guid.NewGuid().ToString("N");
            string value = "none";
            Assert.True(JtUtils.SetData(form, "key", "value"));
            Assert.True(JtUtils.GetData(form, "key", ref value));
            Assert.Equal("value", value);
            Assert.False(JtUtils.GetData(form + "-missing", "key", ref value));
            // SetData stored the value in a subkey named by the form under the current user's
            // Software key, so deleting that tree removes what the test wrote.
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\edu.brivalin.jtyun\client\" + form);
        }

        [Fact]
        public void Crc32OfAKnownInput()
        {
            // The checked file's name is a hidden string, as is the expected value, whose marker
            // cannot be decoded; the computed CRC32 is traced before that.
            string file = Path.GetDirectoryName(typeof(PelviZo.ZalvaNiaUser).Assembly.Location) + StringResources.Strings.Get(21696);
            // "123456789" is the standard CRC-32 check input, whose checksum is 0xCBF43926.
            File.WriteAllText(file, "123456789");
            var trace = new StringWriter();
            var listener = new System.Diagnostics.TextWriterTraceListener(trace);
            // The listener captures everything written through Trace while the check runs.
            System.Diagnostics.Trace.Listeners.Add(listener);
            try
            {
                Assert.Throws<System.FormatException>(() => Checksum.Support.ChecksumHelper.VerifyAssemblyChecksum(file));
            }
            finally
            {
                // Done in finally so the listener and file go away even when the assertion fails.
                System.Diagnostics.Trace.Listeners.Remove(listener);
                File.Delete(file);
            }
            // The unchecked cast makes the value signed, so the expected text is the prefix
            // followed by -873187034.
            Assert.Contains(StringResources.Strings.Get(21758) + unchecked((int)0xCBF43926), trace.ToString());
        }
    }
}
