/*
 * Groups one stocktake request with its containers under a generated identifier. The setters are
 * private, so Initilize is the only way to fill them after construction.
 */
using System;
using System.Collections.Generic;

namespace Obmevan.SMA.Entities.Source.Stocktake
{
    public class StocktakeBook
    {
        public StocktakeRequest StocktakeRequest { get; private set; }

        public List<StocktakeContainer> StocktakeContainers { get; private set; }

        public string Id { get; private set; }

        public StocktakeBook()
        {
            StocktakeContainers = new List<StocktakeContainer>();
        }

        public void Initilize(StocktakeRequest request, List<StocktakeContainer> containers)
        {
            StocktakeRequest = request;
            StocktakeContainers = containers;
            // Each call issues a fresh GUID string, so initializing again changes the Id.
            Id = Guid.NewGuid().ToString();
        }
    }
}
