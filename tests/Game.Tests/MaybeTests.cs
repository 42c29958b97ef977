using GaldeRex.Maybe;
using Xunit;

namespace Game.Tests
{
	public class MaybeTests
	{
		[Fact]
		public void fmapAndBindSkipNone()
		{
			var some = new Maybe<int>(4).fmap(v => v * 2).bind(v => new Maybe<string>(v.ToString()));
			var none = new Maybe<int>().fmap(v => v * 2);
			Assert.True(some.is_some);
			Assert.Equal("8", some.value);
			Assert.False(none.is_some);
		}
	}
}
