/*
 * Maps a payment store and locale to a secret string that is decrypted on demand. Each of g1
 * through g5 switches first on the store and then on the locale. For a matched pair it hands a
 * fixed Base64 ciphertext to Raptor.D with hashing on and Veloc.g as the passphrase, so every
 * result depends on Veloc.g. Nothing is cached, and each call repeats the MD5 and Triple DES work.
 * Unmatched pairs give null, while a failed decryption throws to the caller.
 */
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;

/// <summary>
/// Holds no state. The five lookups share one layout and differ only in their ciphertexts, so a
/// store or locale added to one of them is not seen by the others.
/// </summary>
public class SRAV
{
    /// <summary>
    /// 결제 국가 및 결제 마켓 종류에 따라 서명의 암호를 풀기 위해 쓰이는 키를 반환한다.
    /// </summary>
    public static string g1(ELOCALE Locale, EPAYMENT_STORE StoreType)
    {
        // Only the Google and OneStore stores are handled, and any other store value reaches the
        // outer default and yields null.
        switch (StoreType)
        {
            case EPAYMENT_STORE.EPAYMENT_STORE_GOOGLE:
                switch (Locale)
                {
                    // Korea_Test falls through to Korea, so both locales decrypt the same
                    // ciphertext and get the same result.
                    case ELOCALE.Korea_Test:
                    case ELOCALE.Korea:
                        {
                            // With hashing on, Veloc.g is reduced to a 16-byte MD5 digest before
                            // decryption, so the length of that passphrase never causes a key-size
                            // error here.
                            return Raptor.D("T43MUs34sKXXPTZApJXRABbx7P/25sYj1MYIhzTISIilEI9kO5yIgjBEiRe1kZ9vjyDdoBidhQTbfZfnNIVVgMhhjwhxXIQ1VrkDQIpddiIcte2PMZUHBS4c7N/rC573X9VYepeQ834VZPrMLh68AUuGSEljFiTHJHiyQv9TBt3rDAc4oauLxvVFfmKrSYDHNzhDcSnGlsnMwbeIUOklmpQuVB8IwEtGdtEQNFCWnTaAmmIjgK60fKBlTFbgqwtSYjnRK9W6eFMX/I2S07ode/iTdKS1o7jq/w5fCOqqeE1z+LkTbZDBbShjjibviTp6Cwf1y4EOgcEw2XLY6OjY9zlw/5XCK0wkRNAx/ltLl7YBcFHITBHse0NLGaAaRgJiU+iYI5Mdu57nIXwoIGGNlrpKhX8uGqBjpfGtQNWJLVo94/XYbQsuIngR7bG0tY5WcYcQyupsUIoX4k8q+z/IOMArhI/GaNjvoy/s8CWzXbYv20mpodOIqSgd/1hMUiZf4f/PlM3+n/YieXlSs4Kg5mTdsidrD6oBkuWuKt3r07b3Jvb5IW1Lg7IpghBf65DAUWe0wyouTauKoOf7xRBKyXXAsYH2GfLqUas6iBfKDWQX/Dt9kXaDCbORVLYYC6Gmp1fQlVHfRZz3988Hwlfs1JjMo5eZapYJzm50lLXQZoAJIOyh5+A8wJzyjRsb+SYXzWtIec9Yzh/uwS1l8+Nx3Q==", true, Veloc.g);
                        }
                    // Korea_ELVELIA is its own case with its own ciphertext and is not matched by
                    // the Korea labels above.
                    case ELOCALE.Korea_ELVELIA:
                        return Raptor.D("T43MUs34sKXXPTZApJXRABbx7P/25sYj1MYIhzTISIilEI9kO5yIgjBEiRe1kZ9vetpHAi9r12HpTYIIarPEpVgJgUmPsSIIiF6qPCrhvMqEYPwtkp8PGiplu+IjWQSRFtsK8YDlhEn1EmPQSGgNY3lSIN9MbzMg/JpWV5GEplixxxXfOOqu1St4675FSqVmTBEHe1tdh62gz3BbmldtrrxqojyV42Kyg05hDXhosSFJDIrC4DT6etHWZx/yhFUCQ1CRtDy+Q6AL4UYN/lUG2bwpg+S4rEsin8eV7ePwjLIQXyMLDWukhaZXHkK0K9rPVq7rYBgWbWGaLa1fMXl3xnLrIdDY+3YGwEfEjgtRNlsL5f+6C29KEVF+tX4ybOZye6Sr55gWr81tb+8vNT7z0bRpRV007D9reBMPp8uQmn33Jre6z+nrpFskaA3RqnxQ+NlLGisFUEClss4oxBtYEGjIWTcUFccX83SrRktVHmR4UWUy9JPT4tNtKRuGSwEn9cqSSaiGD/cNZOq4XgxnhtrPEv/7wfkMcQowSeAywuF9jRwZDqLkcSIJxVp4+s1sJUT5WlSlZVd5PqoI0mIyU9cBS1Sm0fKmnfH4KxUfIVJT070pEs9BZMyLbogUQGHDPvbIx650Qnzp4CXl9D9DXn0WIfh4Bi34Sirl8s8fBmDBr1QG+FIAW79ZSXLvdBstzWtIec9Yzh/uwS1l8+Nx3Q==", true, Veloc.g);
                    // Any other locale under Google gives null, so a caller must check for null
                    // before using the result.
                    default:
                        return null;
                }
            // The OneStore ciphertexts are far shorter than the Google ones, so they decrypt to
            // much shorter text. The locale split matches the Google branch case for case.
            case EPAYMENT_STORE.EPAYMENT_STORE_ONESTORE:
                switch (Locale)
                {
                    case ELOCALE.Korea_Test:
                    case ELOCALE.Korea:
                        {
                            return Raptor.D("VmSANkBTgDhFn42oYsNEqaSTKX8WOjDB7sEtZfPjcd0=", true, Veloc.g);
                        }
                    case ELOCALE.Korea_ELVELIA:
                        return Raptor.D("RLYV0nyeKvbmOl6N2IOmU/L783wTCqgC7sEtZfPjcd0=", true, Veloc.g);
                    default:
                        return null;
                }
            // An unsupported store returns null here instead of throwing, which leaves the
            // handling of that case to the caller.
            default:
                return null;
        }
    }

    /// <summary>
    /// 결제 국가 및 결제 마켓 종류에 따라 서명의 암호를 풀기 위해 쓰이는 키를 반환한다.
    /// </summary>
    public static string g2(ELOCALE Locale, EPAYMENT_STORE StoreType)
    {
        // Routes exactly as g1 does and only the ciphertexts differ, so g1 and g2 return null for
        // the same store and locale pairs.
        switch (StoreType)
        {
            case EPAYMENT_STORE.EPAYMENT_STORE_GOOGLE:
                switch (Locale)
                {
                    case ELOCALE.Korea_Test:
                    case ELOCALE.Korea:
                        {
                            // This is decrypted again on every call. A caller that reads several
                            // of g1 through g5 pays for one MD5 digest and one Triple DES pass per
                            // key.
                            return Raptor.D("gMTIoh0+qDJJqMhgcM3sC0LN+eZ1MAXit3xJBrIbR932q9D9w6/uFXZuR64ULGDyid0/BYKyt6szZhhIIh0QZLpvrnTqyPd2aOwUArgirZ4Tth1UJz85xqA6ZjmtsF+O9bmQ5PeUSELv8TyPUhjJIAzOhUkoSpI1W0EqJ4dsELQ0CSrFtB8FoLid0/0mfuFTUvjR/3CyPZ04n6jt7n9jzlOiW5+X/D6tZl1CS/rhMZJ3oT3SwJ+1NNEu1pNUd6TMaC3MuYfsRSmjS4QiXdjMc6mOhv++w76X++ykVQEXLM5xAPu6PpH3chlxwPFJem+2rEGSMH4Uw69U3/a1FjSHkR705FQFZ6/XlK27LMmzf+qqRebb3lXPHQod30cNBkwVde9T5TL8h2nU1ADSxpYR2KA43gu/23lxgVxTPVNY1T3pzZQS+8jbYmXTLZCtdBbSIbIc0h6kVBGXGt4nmhnWun3FTvWIhPG57rLz8UKWtkTCb78A+Tzw1MNb171o3Pb1jwebiOpEqZh0nC1fmwKLckEYF507Qy+UBkNDa1+nu5JnNs1b+iGFnFcYEa7A7Hhg3Y9nD/uznSn0EXVS+bzJ6A082jR0hU6gZugtrPU7uapa1tcXemX7G8qynVvnSyD41/rZnsB33RKHpxXJ6DRbIsGDgB3huqno7LhNV6FtPXcmZVAmqHEk04NRLtYgRHjyL6PRy07sDQ/uwS1l8+Nx3Q==", true, Veloc.g);
                        }
                    case ELOCALE.Korea_ELVELIA:
                        return Raptor.D("gMTIoh0+qDJJqMhgcM3sC0LN+eZ1MAXit3xJBrIbR932q9D9w6/uFXZuR64ULGDyDyOQCLAEcGNXMNqpCToDf25b+4zBdBekiwxjJKKC3EKyMg+I/ACMwUlhwh80eSC85W9a7qmoVemYHQWRG5t6M1eMY6DQB60OFE/a6+joxIv489cK6a90Ldy1r4I3Hk6PyWMl9WW+OnqkBMnKRGCy6r2eWKJkltEzpPytnh9mU7aK905+pc8ZUucMU2Nt3m605zIzFN/DMUDztC0WHOT9w44ZC7UWeHqpXzLG657J7RLZxkRUF2e/BtF4xmQNYWc9W+r6FtUzvvDHo5YJ/ffvhaHTJqRDDF0PM6UFZax312Q0IiUoV4hoIMhThNhzsYyb9TLnQRFkQgxgWfmGixzaECA2+DKxTS4Xcj4vsj1QVHLM9XTmurp1Jjfxjn2eQPinTlG9cUnmGBxBvLldwFyhIqXi8EGrLwUOjNSj0IIIdzpPPVOS1yVYkXRQwtxBN5j3I3/m0sg03xmN5jSIJJ8TCYyY4S3EwwpOaFe0RsvFDb+WMoo2R4xZ30Nhe7OHJw4s/CtS2YzMenLjeG2b6Kzfnr4KWx6N3hkJHO7LMsiSvoYl602YEUuyYHtgiTnYhXnA7AMina4DFkd34QiZrLO7DBHq7GIE79UhgOt2fFGWpmeWR9TLeDt7udh840HGaC45L6PRy07sDQ82sJcW6pLdGg==", true, Veloc.g);
                    default:
                        return null;
                }
            case EPAYMENT_STORE.EPAYMENT_STORE_ONESTORE:
                switch (Locale)
                {
                    case ELOCALE.Korea_Test:
                    // As in g1, Korea_Test shares the Korea ciphertext and result.
                    case ELOCALE.Korea:
                        {
                            return Raptor.D("ir7u++NKO+OD03LDYM1ywNWHy6vsyTyK7sEtZfPjcd0=", true, Veloc.g);
                        }
                    case ELOCALE.Korea_ELVELIA:
                        // The OneStore Korea_ELVELIA key comes from a ciphertext separate from the
                        // Korea one, so the two locales can get different keys.
                        return Raptor.D("MVZXENNYIFHbZ1nzclPvipMoWCBjU66h7sEtZfPjcd0=", true, Veloc.g);
                    default:
                        return null;
                }
            // Null for every store other than Google and OneStore, as in the other lookups.
            default:
                return null;
        }
    }

    /// <summary>
    /// 결제 국가 및 결제 마켓 종류에 따라 서명의 암호를 풀기 위해 쓰이는 키를 반환한다.
    /// </summary>
    public static string g3(ELOCALE Locale, EPAYMENT_STORE StoreType)
    {
        // Same routing again, so g3 gives null for exactly the same pairs as g1 and g2.
        switch (StoreType)
        {
            case EPAYMENT_STORE.EPAYMENT_STORE_GOOGLE:
                switch (Locale)
                {
                    case ELOCALE.Korea_Test:
                    case ELOCALE.Korea:
                        {
                            // Exceptions from Raptor.D, such as a FormatException for bad Base64
                            // or a CryptographicException for a padding failure, pass through
                            // unchanged because nothing here catches them.
                            return Raptor.D("c3A+sN7CfsdtAb0uC2vq9w3r0Qhmxi+cEkH7NxUJuQ6FEkXVp4L1TVjSuOaE24Wd0ohnEAhhxnQBCBylsAnlfaL34l2hzs3ld7w+Gocyb3h+dBxLLcnWCWqBwEvM1yvG5yC4tBEdkOC6OHppMKQPd3RQqDIJsglENuR6vMv+tLQxE84ws3YwlRGxF+rI9MVA75ZGaDiXQvYeaE8PMmjA/l1+TBnhaKwHrz07z0cj3ns1PdtKqjffu0xKHCWDkdbH1AnZtiOeFCQGvstXca6/j1SP7FNXnZzjI/IRY1b0VsPL2EBh6tJvo+3M8qnnZPQEAovygs/6zZZLFup8b8WXcPS65um88yU4i/A+SAg9oxOrAp1P5I8zyiTFKPbh7Sg977DmmcftL8MVLYMp2DWRhicD+JY8nmoK/uZaZrBJDJSOAvwz4ewb5J8Y6cgBMqna82Z6A3I3WhK/fcDQwhjF8rspX5fFPcysdDF0OR86j+fqB2+/Tz11942n/jkQcZAOfaEWIkQl8XBtKW4uAgSK8OVReMVGc3/ET2kzTGt0o4vedm+kKwM4pDwgzucopUju5tCzww6c3NXEEXI/Z9aOJKnK9gCoIE/dSlF8TtaNkmCoDfhugbeWwW6/aEoiBlt2Rb5yJ+w0U5Q4Aft2pLLIDAZUqgOChm494175Dto0U/uie4af35OUM3E9/8oKCYBxE8KNCQzyeqLuwS1l8+Nx3Q==", true, Veloc.g);
                        }
                    case ELOCALE.Korea_ELVELIA:
                        return Raptor.D("c3A+sN7CfsdtAb0uC2vq9w3r0Qhmxi+cEkH7NxUJuQ6FEkXVp4L1TVjSuOaE24WdO1IohWn/3Rwl8PAC7Xsf5BW5AkwHMEo1FyqaA05q9R2BXXJiYJWrYuz/jdFPKT9GIhmhz+cITMdagZStQL8Y93lIXNTmzKZlQv0zKOuA/tOQdySuT9Ryo4sDnkXE5XHryeqWohGylSx2JU0Znu+4s2m1h2LsaBB8FjbgjRsL15SZNc3PGjOeRJj0Ccxk1G+eQvkRVCOlQs+A2lLBEJ6n27v74AHmV/njBrQoWx0VePwuN8nLUrabMp7Qxc4tWQV3QCXlzAahcq+ics9sP6DJB9NrFMq6xi7Pi6NibRK6AqVtaYqpsUTSuUAzQWIvG3djUcrnQ6LrZphOqDfvPvkCgQ0JKuI36QMCaRrD9ytN3Rv99/XefD//ng7IbzgLGSKDh67yQATuvJUtYi9S7CF5IjQjiIqrl2xU7mixbnay4AYrDrpLNpgYfz9H/uqcxDJdf9xi5U4jX4nM8/tIa7fKEraYf/NjRsiynKvxIWcM8vx9u0MTxl4hMXJFDH4g9isJfoJz9QREwtB4nKm0hTl13Mn9NKBNtXnUUN2snhbzy10nhBfQOiqykmBLWKBjajE9+oIkcPkryiq68mut4pTKY3qfVKZlh+wxg9Mthq7wd+KH22jNKcyz6oWKu/uhnaCCE8KNCQzyeqLuwS1l8+Nx3Q==", true, Veloc.g);
                    default:
                        // Locales other than Korea, Korea_Test and Korea_ELVELIA give null under
                        // Google.
                        return null;
                }
            case EPAYMENT_STORE.EPAYMENT_STORE_ONESTORE:
                switch (Locale)
                {
                    case ELOCALE.Korea_Test:
                    case ELOCALE.Korea:
                        {
                            return Raptor.D("hNT+HiJvkmposre89/guCaa4nUlJ+LOw7sEtZfPjcd0=", true, Veloc.g);
                        }
                    case ELOCALE.Korea_ELVELIA:
                        // The Korea_ELVELIA OneStore value is decrypted with the same Veloc.g
                        // passphrase as every other branch, so changing that passphrase affects
                        // all of them at once.
                        return Raptor.D("O0ICp5URCaf1ra0XR4IMJWkDT7MTcYbA7sEtZfPjcd0=", true, Veloc.g);
                    default:
                        return null;
                }
            default:
                return null;
        }
    }

    /// <summary>
    /// 결제 국가 및 결제 마켓 종류에 따라 서명의 암호를 풀기 위해 쓰이는 키를 반환한다.
    /// </summary>
    public static string g4(ELOCALE Locale, EPAYMENT_STORE StoreType)
    {
        // The fourth lookup with the same store-then-locale routing and its own set of six
        // ciphertexts.
        switch (StoreType)
        {
            case EPAYMENT_STORE.EPAYMENT_STORE_GOOGLE:
                switch (Locale)
                {
                    case ELOCALE.Korea_Test:
                    case ELOCALE.Korea:
                        {
                            // Like every Google branch, this decrypts a long fixed ciphertext with
                            // the MD5-hashed passphrase and returns the UTF-8 text.
                            return Raptor.D("1vfadPcNvhkEaqAXkZ6AdTwQiTV4U0j8RP1TrbNMMroOGuDpwKhXFKiRm1QfSXMLytcIE39gE5JN2OOUXHcN1huLLVlsBaryxHobWhc0CbxxSI8ii9dOWNn013iqOpDevYt86DtFBSgIml7bCHyIQKplLHmPcAdd9aZkwgfLwu/+v9lAx8i/o9wrHAFkR8hDMX/GPIc9Hk3ZX6ggTl/JuRbrAZCjZ7tVewXJKbeHSzGJJqChqyPi2DPCDPlDSFxPfFkkF1qeb4gQk7Vb1e507JOMbtL3w7wQwQGFn4iNbstRAQLEITqkBb69/mzSrzf/BD/6KZUuEGEGmQb+rX2MVy9POE6Kvd7uf3ctT5bcH7bECZP8rF4PX/D/MMH5zmwwbGe+eKliViqMcLfepmk/7h8eGrMVqgX7wh2kt3aZ/FHzYDqwxkr2QbhSkRZVBr/uTGSE10fZiEr8gOSiy28AWzmMH9fFImCHyF8Fb4yHOZ0nvVko49ctjQnhXGwc87eShIpWrPjqybjMU3Qr4PqS+r5k9XVF6kJu8LQFnnN45Z17Wtz40i0McH8zvzsFlPnN+vZNvB0prjfrgw+IUZBBUp11Q3IFVfU+Qg1lyQn3NeUrgpr0vywezp4lCaGwCMZT8KdzELUhcptCprdFFBsXfA+0zau6zFEpaqTdM0SVrLMxZ9Q5cQX6Bgrt5zd+ul5Dte8oOHFIqg7uwS1l8+Nx3Q==", true, Veloc.g);
                        }
                    case ELOCALE.Korea_ELVELIA:
                        return Raptor.D("1vfadPcNvhkEaqAXkZ6AdTwQiTV4U0j8RP1TrbNMMroOGuDpwKhXFKiRm1QfSXMLBd+H5ZXvLkZcrbr25JJFiMRCe8H2GIaMYfqPnQJSHqN3ErgdACTw95RUkHuOkjFJF3QfE9lvf51iNPpT1Np+HEhJuMdQc5FdD6ekHiw6N09yaQplBU2YnKnZPb/dIBvHWgVFCoyA3+v9wktY7uiQ3z9gqaP+lEUC0OfFs6R6gjBL5TGGzBSjU/Ph5aeBvq5ITC3w+z+1nJUKgsCmmyNdcy/cHJN1nebG+F6Ok93I62rtQvqjj5mUwE0nKl/ydbhNdtbgwar5F15O4t2Y1w45Dj1i1vCC53Nj/7FWK1xQmOGZ+ia3q742cmQTAyQ4/wIyerZPG56QYd+tkGXD7PF0QW+aWQNZ0eleWsC4mtw+zPtM8tEXNM8EyFhQ0J8goFm892Y/WsYsAf8ofAtq+PuHA/kmTGIGKsvk3PkAaJ/fGf+/kaSBZ2A2Nt75yJLPVPXsR3B574Nb2iiD5yTt6Cu/B/kxat7OfTwicfRRE+OakFtn4MuWABcu+c6wKRwxbLmWu5wYNUCgOsisdNt+sYcdd0ujPflMcpjk7srS31gdMDjOPWspGLNUHqsgzT8R0iNRYnTTq9M1wNBEo6cSqbOkIFYMbr/MLpn5yToZCZyX5x/EDKZGIveiNHiEuwyjNhgbte8oOHFIqg7uwS1l8+Nx3Q==", true, Veloc.g);
                    default:
                        return null;
                }
            case EPAYMENT_STORE.EPAYMENT_STORE_ONESTORE:
                switch (Locale)
                {
                    case ELOCALE.Korea_Test:
                    case ELOCALE.Korea:
                        {
                            // Korea and Korea_Test share this short OneStore ciphertext.
                            return Raptor.D("AdT0cUtfycoxuuZqvEK9jc+M8M9zOdfk7sEtZfPjcd0=", true, Veloc.g);
                        }
                    case ELOCALE.Korea_ELVELIA:
                        return Raptor.D("kmtlMRYUf4+VukIjudRxueRw1IVaPO0/7sEtZfPjcd0=", true, Veloc.g);
                    default:
                        return null;
                }
            default:
                // Unknown stores return null here as well.
                return null;
        }
    }

    /// <summary>
    /// 결제 국가 및 결제 마켓 종류에 따라 서명의 암호를 풀기 위해 쓰이는 키를 반환한다.
    /// </summary>
    public static string g5(ELOCALE Locale, EPAYMENT_STORE StoreType)
    {
        // The last of the five lookups. With g1 through g4, a supported store and locale pair
        // yields five separately decrypted strings, and every other pair yields null from all
        // five.
        switch (StoreType)
        {
            case EPAYMENT_STORE.EPAYMENT_STORE_GOOGLE:
                switch (Locale)
                {
                    case ELOCALE.Korea_Test:
                    case ELOCALE.Korea:
                        {
                            // Korea and Korea_Test share this Google ciphertext.
                            return Raptor.D("ER0LNtI6uI/WTbQfQDeEov5K2rBAUurBn1uJVnkbJqsoxvoV9R7MEbjCFoSpuAMc8ICMG7xV388l56woE1AxHqd9oa17DH/UuUGXIhlv1cqkqvsIqnlHjK63WfONgpsnt8HDgAAEnE+KN+fCpife3xcuF7wA5nBi8xfxN8fB0sECjahmw/TMfM8QdBlE0b0ifP/9diaCPiMfzwmuT+op/hpbcn67RPEqHmFgfI75kPtR3aBDTxsMuyKGsAxYw902Tmsvf/PmOiIUxCypoexefWzxsRusGKuwlfIQhyWE1/yZfV0MChFmNKOKjsgtRUjPtNP6DV/lERYo+FK1napfTRcfsM+x2huKsp6xJFlfsikxf5yQpOA7MawjmMg0lxLpOjg1jXz5BhtCoFFv2Mv43RtTI0aeFPuVr5dplCSY4PR0mOXIQ/6dH/3UZkRAj7KUaYELUwBvsrgRzDRdAMIMQR00uHRF4QFtuetG4QNq7O/Y5w3tcyLUdb+MmEVo11Xg+y4+KkVI86LjefecBrzBARBvmkEf0cNs9hYWYTCKN7LmkKHOhrSYbbuaVWXUJ29LcpUHLhASbdlVyqjitSwKCi7Kd3mM8XKOw1HenSjXptF2D4buE+EnOPpAR+bscXxq7OoHYtKRlrb6IgGMMHiS64G0UmzsUKJ5l7N01d1bouZzqbwBoI7n869uuJesBXaNnw7KvLXQ3nPuwS1l8+Nx3Q==", true, Veloc.g);
                        }
                    case ELOCALE.Korea_ELVELIA:
                        // Korea_ELVELIA has its own Google ciphertext.
                        return Raptor.D("ER0LNtI6uI/WTbQfQDeEov5K2rBAUurBn1uJVnkbJqsoxvoV9R7MEbjCFoSpuAMcKeO63X6GVlOnuNoDjxNERvU1i/FP81OIcrNINH6IJcdSDkVUSvG/h0jZHAUQkNr3T5KY25AvfPtXAgyDLzvv8uLnLR0842XIeek6UYFe/06PSkD8RbJkAztavSQx28Wr/TAn1BOMwa7MuGYdvDRYSVtsjvtgdI6JVm3V+XXh9uD6YpuWwgZ825Fv67tBOV18XRKrqTKqB4ArCr5QPyDdQ1uavorDDN2v8d5UfAVSHRzV0qcy9dnyREO47rnZmzJmKaSsePvSqN48vP1noj5dyaEjCPyab6g44UJMtUX6CJAiOQD5JejZDOqpcYpaXkpU0iPIchswp2P/hA8dhwIaiG09gCWADHh4zqgojrVpOd0pEfZNKcfOo+4b674NZt5WBggaL9WBQchrhXcjP2gKPeK8YQAlw0ZHfGn7Nakvhqp/hNAjuozgLSTzpJt6jFEpKx18XTGS2ZCOR4mrDt3UL+p1Gw1V2s0CF5eHNhGC3205r40uEMprLqVycQrhEicz8jHLfJTq6TlBJdLhDTqGblVRiGn2Qdwq5cIKWgT9MDHoqC7/lf06tqNPUjIddgetel9/fr8WYurwaqKxF4bREUIU4tnZ5raCv4yrk6EQj1h4Y02QWuwxz32sbD1a7vBYnw7KvLXQ3nPuwS1l8+Nx3Q==", true, Veloc.g);
                    default:
                        return null;
                }
            case EPAYMENT_STORE.EPAYMENT_STORE_ONESTORE:
                switch (Locale)
                {
                    case ELOCALE.Korea_Test:
                    case ELOCALE.Korea:
                        {
                            // Korea and Korea_Test share this OneStore ciphertext.
                            return Raptor.D("lILxEPW8hQ6qhrBqxy2DlwRgk3DPetfx7sEtZfPjcd0=", true, Veloc.g);
                        }
                    case ELOCALE.Korea_ELVELIA:
                        return Raptor.D("Q9nRPgN10651t/V9A+wZmFobwvpOU+rd7sEtZfPjcd0=", true, Veloc.g);
                    default:
                        return null;
                }
            default:
                // An unsupported store gives null, matching the other four lookups.
                return null;
        }
    }
}
