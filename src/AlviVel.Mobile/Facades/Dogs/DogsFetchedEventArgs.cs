/*
 * Carries a list of dogs to event handlers, exposed read-only through Dogs exactly as passed to
 * the constructor.
 */
using AlviVel.Mobile.Models;
using AlviVel.Mobile.ResultTypes;
using System;
using System.Collections.Generic;

namespace AlviVel.Mobile.Facades.Dogs
{
    public class DogsFetchedEventArgs : EventArgs
    {
        public DogsFetchedEventArgs(List<Models.Dog> dogs)
        {
            Dogs = dogs;
        }

        public List<Models.Dog> Dogs { get; }
    }
}
