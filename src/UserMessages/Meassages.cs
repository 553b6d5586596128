/*
 * Message kinds and display contracts: IShow displays a given message kind, while IOffer exposes
 * its offer type and show mode and takes a force flag.
 */
using System;
using UnityEngine;

namespace UserMessages
{
    public enum TypeUserMessage { None, Dialog, Hint, Offer, TopDialog, Default }
    public interface IShow
    {
        bool Show(TypeUserMessage TypeMessage);
    }
    public interface IOffer
    {
        ShowTypeOffer ShowType { get; }
        TypeOffer Type { get; }
        bool Show(bool force = false);
    }
}
