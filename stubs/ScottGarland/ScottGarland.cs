// Stand-in for ScottGarland (BigInteger library): the game only imports the namespace and uses nothing in it.
namespace ScottGarland { }
