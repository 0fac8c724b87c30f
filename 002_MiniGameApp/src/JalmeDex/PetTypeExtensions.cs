namespace JalmeDex
{
    public static class PetTypeExtensions
    {
        /// <summary>
        /// The name a pet of this type shows before it is adopted and named: the type's name in
        /// title case, for example KITTEN gives "Kitten".
        /// </summary>
        public static string GetDefaultName(this PetType type)
        {
            string name = type.ToString();
            return name.Substring(0, 1) + name.Substring(1).ToLower();
        }
    }
}
