/*
 * Checks that a Client tag is found in text with percent delimiters, and that its value is read
 * back.
 */
using Xunit;

namespace LanvaNo.Tests
{
	public class TagDefinitionTests
	{
		[Theory]
		[InlineData("Hello %Client% bye", "")]
		[InlineData("%Client% then %Project=Apollo%", "")]
		[InlineData("%ClientName=Zeus% %Client=Acme%", "Acme")]
		public void UsedInFindsTheTagItselfAndItsValue(string text, string value)
		{
			TagDefinition tag = new TagDefinition("Client", "Customer");
			Assert.True(tag.UsedIn(text, "%", "=", "%"));
			// A bare tag should give an empty value; ClientName=Zeus must not match Client, so the
			// third case expects Acme.
			Assert.Equal(value, tag.Value);
		}
	}
}
