using System.Globalization;
using Avalonia.Data.Converters;
using JalriTia.Client.Content;
using JalriTia.Domain.Dtos.ContentDtos;

namespace JalriTia.PC.Converters;

