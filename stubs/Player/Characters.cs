// Stand-in for the Unity player: the names of the characters the build ships, "Cow" (the default)
// first. The art is blank, so only the names matter: the store's products and PrefabList's prefabs
// share them.
namespace Player
{
    public static class Characters
    {
        public static readonly string[] Names =
        {
            "Cow", "Cthulhu", "Rocky", "Baracus", "Pig", "Sheep", "Chicken", "Duck", "Horse", "Goat",
            "Rabbit", "Cat", "Dog", "Mouse", "Fox", "Wolf", "Bear", "Panda", "Koala", "Tiger",
            "Lion", "Zebra", "Giraffe", "Elephant", "Hippo", "Rhino", "Monkey", "Gorilla", "Penguin", "Seal",
            "Walrus", "Owl", "Eagle", "Parrot", "Frog", "Turtle", "Crocodile", "Snail", "Crab", "Octopus",
            "Shark", "Whale", "Dolphin", "Camel", "Llama"
        };
    }
}
