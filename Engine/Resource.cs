namespace Engine
{
    /// <summary>
    /// A named amount of something the player holds or is granted, such as Credits.
    /// </summary>
    public class Resource
    {
        public string Name { get; set; }
        public double Count { get; set; }
    }
}
