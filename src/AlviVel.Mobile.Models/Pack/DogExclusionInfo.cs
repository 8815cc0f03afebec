/*
 * Immutable item pairing a dog name and exclusion type with the ICommand to run for it; all values
 * are fixed at construction.
 */
using System.Windows.Input;

namespace AlviVel.Mobile.Models.Pack
{
    public class DogExclusionInfo
    {
        public DogExclusionInfo(string name, ExclusionType type, ICommand command)   
        {
            Name = name;
            Type = type;
            Command = command;
        }

        public string Name { get; }
        
        public ExclusionType Type { get; }
        
        public ICommand Command { get; }
    }
}
