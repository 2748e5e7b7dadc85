// Namespace of Ralleria's shared match-three constants; StripeBombController imports it, nothing in this project is declared in it yet.
namespace Ralleria.Constants
{
}
