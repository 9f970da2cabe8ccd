/*
 * Checks that the section collection keeps insertion order and finds sections by name or by
 * position. It also covers removal, copying into an array with an offset, and refusing a second
 * section with the same name.
 */
using System;
using System.Collections.Generic;
using Nini.Ini;
using Nini.Util;
using Xunit;

namespace CeScannerAPI.Tests
{
    public class IniSectionCollectionTests
    {
        [Fact]
        public void SectionsAreKeptInOrderFoundByNameAndIndexRemovedAndCopied()
        {
            var sections = new IniSectionCollection();
            sections.Add(new IniSection("first"));
            sections.Add(new IniSection("second"));
            sections.Add(new IniSection("third"));

            Assert.Equal("second", sections["second"].Name);
            Assert.Equal("third", sections[2].Name);
            // Looking up a name that is not there returns null instead of throwing.
            Assert.Null(sections["none"]);

            sections.Remove("second");
            var keys = new List<object>();
            // The enumerator is cast so that its Key and Value can be read. Each key must equal
            // the name of its section.
            var enumerator = (OrderedListEnumerator)sections.GetEnumerator();
            while (enumerator.MoveNext())
            {
                keys.Add(enumerator.Key);
                Assert.Equal(enumerator.Key, ((IniSection)enumerator.Value).Name);
            }
            // After the removal, the remaining sections still come out in their original order.
            Assert.Equal(new object[] { "first", "third" }, keys);

            var copy = new IniSection[3];
            // Copying starts at index 1, so slot 0 stays null and the two sections fill slots 1
            // and 2.
            sections.CopyTo(copy, 1);
            Assert.Equal(new[] { null, "first", "third" }, Array.ConvertAll(copy, s => s?.Name));
        }

        [Fact]
        public void SecondSectionOfOneNameIsRefused()
        {
            var sections = new IniSectionCollection();
            sections.Add(new IniSection("name"));
            // Adding a second section with a name already present throws, and the exact message is
            // checked.
            var error = Assert.Throws<ArgumentException>(() => sections.Add(new IniSection("name")));
            Assert.Equal("There is already a section in the collection with this name", error.Message);
        }
    }
}
