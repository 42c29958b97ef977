namespace Nodes{
    // what a navigator hands its string nodes to build dialogue text from; each navigator's fetcher carries what
    // its own string nodes read (the tutorial's: the player's input and the default text colour)
    public interface IStringFetcher{
    }
}
