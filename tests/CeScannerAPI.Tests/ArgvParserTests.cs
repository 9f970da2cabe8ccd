/*
 * Checks ArgvParser with the same flags given once as an argv array and once as a single
 * command-line string, so both constructors must give the same lookups.
 */
using Nini.Util;
using Xunit;

namespace CeScannerAPI.Tests
{
    public class ArgvParserTests
    {
        private static void AssertDocExample(ArgvParser parser)
        {
            Assert.Equal("bar", parser["foo"]);
            Assert.Equal("Hello world", parser["t"]);
            Assert.Equal("guest", parser["user"]);
            // A key that was never given reads as null instead of throwing.
            Assert.Null(parser["missing"]);
        }

        [Fact]
        public void DocExampleFromAnArgvArray()
        {
            AssertDocExample(new ArgvParser(new[] { "--foo=bar", "-t", "Hello world", "--user=guest" }));
        }

        [Fact]
        public void DocExampleFromAString()
        {
            AssertDocExample(new ArgvParser("--foo=bar -t \"Hello world\" --user=guest"));
        }

        [Fact]
        public void SingleQuotedValueLosesItsQuotes()
        {
            var parser = new ArgvParser("--name='Jane Doe' -c 'a b'");
            Assert.Equal("Jane Doe", parser["name"]);
            Assert.Equal("a b", parser["c"]);
        }

        [Fact]
        public void RepeatedFlagKeepsItsLastValue()
        {
            // A later occurrence of a key overwrites the earlier value instead of raising a
            // duplicate-key error.
            Assert.Equal("b", new ArgvParser(new[] { "--foo=a", "--foo=b" })["foo"]);
        }
    }
}
