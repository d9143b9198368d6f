using FensaLio.Entities;
using FensaLio.Repositories;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace FensaLio.Services;

public class EntityCache
{
    /// <summary>
    /// A list of cached proclamation entities
    /// </summary>
    ProclamationRepository proclamationRepository;
    private Dictionary<string, Proclamation> cacheP;


    public EntityCache(ProclamationRepository prepo)
    {
        proclamationRepository = prepo;
        cacheP = new Dictionary<string, Proclamation>();
    }


    /// <summary>
    /// Throws on a duplicate bdNR, unlike the batch overload, which skips duplicates.
    /// </summary>
    public void Add(Proclamation proclamation)
    {
        cacheP.Add(proclamation.bdNR, proclamation);
    }


    public void Add(IEnumerable<Proclamation> items)
    {
        foreach(var p in items)
        {
            if(!cacheP.ContainsKey(p.bdNR))
            {
                cacheP.Add(p.bdNR, p);
            }
        }
    }


    public bool Contains(string bdnr)
    {
        return cacheP.ContainsKey(bdnr);
    }


    /// <summary>
    /// Return Proclamation from cache or NULL if missing
    /// </summary>
    public Proclamation? Get(string bdnr)
    {
        if (cacheP.ContainsKey(bdnr))
        {
            return cacheP[bdnr];
        }
        else
        {
            return null;
        }
    }


    /// <summary>
    /// Return Proclamation from cache. 
    /// If not in cache, load and add to cache.
    /// </summary>
    public async Task<Proclamation?> Load(string bdnr)
    {
        var cachedProcl = Get(bdnr);
        if (cachedProcl == null)
        {
            cachedProcl = await proclamationRepository.FetchProclamationAsync(bdnr);
            if (cachedProcl == null) 
            {
                throw new ArgumentException("EntityCache::Load: Proclamation " + bdnr + " not found");
            }
            this.Add(cachedProcl);
        }
        return cachedProcl;
    }


    /// <summary>
    /// Remove all cached proclamations.
    /// </summary>
    public void Clear()
    {
        cacheP.Clear();
    }
}
