// Stand-in for the PathologicalGames namespace, which the game imports without using any of it.
namespace PathologicalGames
{
    internal static class Placeholder { }
}
