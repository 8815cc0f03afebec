/*
 * Event data that holds the dog list passed to its constructor and exposes it through a read-only
 * property.
 */
using System;
using System.Collections.Generic;
using AlviVel.Mobile.Models;

namespace AlviVel.Mobile.Interfaces.Facades
{
    public class DogsFetchedEventArgs : EventArgs
    {
        public DogsFetchedEventArgs(List<Dog> dogs)
        {
            Dogs = dogs;
        }

        public List<Dog> Dogs { get; }
    }
}
