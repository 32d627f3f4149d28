// Five skill scripts import this namespace with a using directive; nothing in it is used.
namespace AllSurvivors.Game
{
}
