/*
 * Provides the base for keyed data tables. The constructor stores the campaign index and then
 * calls the subclass's Initialize, which loads from Path, the FormatPath pattern filled with that
 * index. EnumerableEntityDataBase adds enumeration over the loaded values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public abstract class EntityDataBase<T>
{
    protected abstract string FormatPath { get; }

    protected string Path
    {
        get
        {
            return String.Format(FormatPath, _campaignIndex);
        }
    }

    public abstract T this[string key] { get; }

    protected abstract void Initialize(int campaignIndex);

    private readonly int _campaignIndex;

    protected EntityDataBase(int campaignIndex)
    {
        // This assignment must stay before Initialize, because Initialize reads Path, which needs
        // the index. Subclass constructor bodies have not run yet at that point, so subclasses
        // must set up their fields through initializers.
        _campaignIndex = campaignIndex;
        Initialize(campaignIndex);
    }
}

public abstract class EnumerableEntityDataBase<T> : EntityDataBase<T>, IEnumerable, IEnumerable<T>
{
    protected EnumerableEntityDataBase(int campaignIndex) : base(campaignIndex)
    {
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    public abstract IEnumerator<T> GetEnumerator();

    public IEnumerable<T> Enumerator
    {
        get
        {
            // OfType enumerates through the non-generic GetEnumerator and skips null values.
            return this.OfType<T>();
        }
    }
}
